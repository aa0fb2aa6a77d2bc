/*
 * Drives an Animator through bool parameters, leaving true at most one bool that this script set,
 * and picks a random death clip through an int parameter.
 */
using UnityEngine;

public class AnimationControl : MonoBehaviour
{
    private string currentAnimation = "";
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void SetAnimation(string animationName)
    {
        if (currentAnimation != "")
        {
            GetComponent<Animator>().SetBool(currentAnimation, false);
        }

        GetComponent<Animator>().SetBool(animationName, true);
        currentAnimation = animationName;
    }

    public void SetAnimationIdle()
    {
        if (currentAnimation != "")
        {
            GetComponent<Animator>().SetBool(currentAnimation, false);
        }
    }

    public void SetDeathAnimation(int numOfClips)
    {
        // Random.Range with ints excludes the upper bound, so 3 clips yields 0, 1 or 2.
        int x = Random.Range(0, numOfClips);
        string param = "Death";
        Debug.Log(x);
        GetComponent<Animator>().SetInteger(param, x);
    }
}
