using UnityEngine;

public class PlayerAudio : MonoBehaviour
{

    AudioSource audioSource;
    [SerializeField] AudioClip[] audioClips;

    // Start is called before the first frame update
    void Start()
    {
        // Needs a child named "AudioManager" with an AudioSource.
        audioSource = transform.Find("AudioManager").GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }


    public void playFootSteps()
    {
        // Clip 0 is used as the footstep, so the array must not be empty.
        audioSource.clip = audioClips[0];
        audioSource.Play();
    }
}
