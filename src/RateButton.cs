/*
 * Registers this button in a RateUs slot, hides it once the game is rated, and shows the rating
 * dialog when pressed.
 */
using UnityEngine;

public class RateButton : MonoBehaviour
{
    public int ButtonNumber;

    void Start()
    {
        RateUs.buttons[ButtonNumber] = transform;
        if (RateUs.IsRated())
        {
            gameObject.SetActive(false);
        }
    }

    void Update()
    {

    }

    void OnPress(bool pressed)
    {
        if (pressed)
        {
            RateUs.instance.Show();
        }
    }
}
