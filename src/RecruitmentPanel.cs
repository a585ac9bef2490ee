using UnityEngine;
using UnityEngine.UI;

public class RecruitmentPanel : MonoBehaviour
{
    [Header("Assets")]
    [SerializeField] private GameObject forwardButton;
    [SerializeField] private GameObject backButton;
    [SerializeField] private Image recruitmentImage;
    [SerializeField] private Sprite[] recruitmentSprites;

    [Header("Parameter")]
    public int pageCount;

    // Start is called before the first frame update
    void Start()
    {
        ButtonVisible();
    }

    public void OnButtonClicked(Button button)
    {
        // Matches on the GameObject name, so the buttons must be named exactly "ForwardButton" and
        // "BackButton".
        switch (button.name)
        {
            case "ForwardButton":
                if (pageCount < recruitmentSprites.Length - 1)
                {
                    pageCount++;
                }
                break;
            case "BackButton":
                if (pageCount > 0)
                {
                    pageCount--;
                }
                break;
        }

        // pageCount stays within 0 to recruitmentSprites.Length - 1. Start does not assign a
        // sprite, so the first image is whatever the scene sets.
        recruitmentImage.sprite = recruitmentSprites[pageCount];
        ButtonVisible();
    }

    private void ButtonVisible()
    {
        // At either end that end's button is hidden and the other is shown when there is a page
        // to go to. With a single sprite the first branch always matches.
        if (pageCount >= (recruitmentSprites.Length - 1))
        {
            forwardButton.SetActive(false);
            backButton.SetActive(pageCount > 0);
        }
        else if (pageCount <= 0)
        {
            backButton.SetActive(false);
            forwardButton.SetActive(true);
        }
        else
        {
            forwardButton.SetActive(true);
            backButton.SetActive(true);
        }
    }
}
