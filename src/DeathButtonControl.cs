/*
 * Clones the button template countOfAnimations times under this object, stacking the clones upward
 * by one button height each.
 */
using UnityEngine;
using UnityEngine.UI;

public class DeathButtonControl : MonoBehaviour
{
    public int countOfAnimations;
    public Button button;
    // Start is called before the first frame update
    void Start()
    {
        for (int i = 0; i < countOfAnimations; i++)
        {
            float buttonHeight = button.GetComponent<RectTransform>().sizeDelta.y;
            // With a 30-unit tall button, i = 0, 1, 2 gives y of 115, 145 and 175.
            Vector2 position = new Vector2(0f, 115f + buttonHeight * i);
            Button newButton = Instantiate(button, position, Quaternion.identity);
            RectTransform rt = newButton.GetComponent<RectTransform>();
            newButton.transform.SetParent(gameObject.transform);
            rt.anchoredPosition = position;
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
