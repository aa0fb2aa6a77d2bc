using UnityEngine;

public class KillSwitch : MonoBehaviour
{
    Animator anim;
    // Start is called before the first frame update
    void Start()
    {
        anim = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
        // Debug key: pressing 1 sets isDead, and nothing in this class clears it.
        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            anim.SetBool("isDead", true);
        }
    }
}
