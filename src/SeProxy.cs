using UnityEngine;

public class SeProxy : MonoBehaviour
{
    public bool play;
    public string key;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // The flag works as a one-shot trigger, such as from an animation or the inspector, and
        // clears itself before playing.
        if(play)
        {
            play = false;
            SeManager.GetInst().Play(key);
        }
    }
}
