/*
 * Lets two players take turns under one camera. A Swap press, or the active player's stamina
 * reaching 0, hands control to the other player. Each frame the camera snaps to the screen-sized
 * room that holds the active player, and the victory screen appears once both players share a
 * room.
 */
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public GameObject Player1;
    public GameObject Player2;

    PlayerController player1;
    PlayerController player2;

    PlayerController currentPlayer;

    [SerializeField] GameObject victoryScreen;

    // Start is called before the first frame update
    void Start()
    {
        player1 = Player1.GetComponent<PlayerController>();
        player2 = Player2.GetComponent<PlayerController>();

        currentPlayer = player1;
        player1.IsActive = true;
        player2.IsActive = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetButtonDown("Swap") || currentPlayer.Stamina == 0)
        {
            SwitchPlayers();
        }
        UpdateCameraPosition();
    }

    void SwitchPlayers()
    {
        currentPlayer.IsActive = false;
        // The outgoing player is refilled to 100 stamina, so switching back to it does not trigger
        // an instant swap.
        currentPlayer.Stamina = 100f;
        if (currentPlayer == player1)
        {
            currentPlayer = player2;
        }
        else
        {
            currentPlayer = player1;
        }
        currentPlayer.IsActive = true;
    }


    void UpdateCameraPosition()
    {

        float x = currentPlayer.transform.position.x;
        float y = currentPlayer.transform.position.y;


        float z = -10f;


        // Rooms are 14 by 10 units and the camera sits at a room's centre: a position of x 20, y 3
        // gives a camera at (21, 5).
        x = Mathf.Floor(x / 14f) * 14f + 7f;
        y = Mathf.Floor(y / 10f) * 10f + 5f;



        Camera.main.transform.position = new Vector3(x, y, z);

        checkForVictory();
    }

    void checkForVictory()
    {
        float x = player1.transform.position.x;
        float y = player1.transform.position.y;
        x = Mathf.Floor(x / 14f) * 14f + 7f;
        y = Mathf.Floor(y / 10f) * 10f + 5f;

        float xp2 = player2.transform.position.x;
        float yp2 = player2.transform.position.y;
        xp2 = Mathf.Floor(xp2 / 14f) * 14f + 7f;
        yp2 = Mathf.Floor(yp2 / 10f) * 10f + 5f;

        if(x == xp2 && y == yp2)
        {
            victoryScreen.SetActive(true);
        }


    }
}
