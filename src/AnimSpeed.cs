using UnityEngine;

public class AnimSpeed : MonoBehaviour
{
    Animator anim;
    float Speed;
    // Start is called before the first frame update
    void Start()
    {
        // Chosen once per instance in the range 0.5 to 1.5, then written back every frame.
        Speed = Random.Range(0.5f, 1.5f);
        anim = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
        anim.speed = Speed;
    }
}
