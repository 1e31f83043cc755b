using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// On the Background tile and the CardBack design of the theme dialog: chooses the table's
/// background or the card back, and saves the choice for the next start.
/// </summary>
public class Card_back : MonoBehaviour
{
    public GameObject Deck_back_sprite;

    public void Set_BackgroundCheckedMark()
    {
        Theme_dialog theme = FindObjectOfType<Theme_dialog>();
        MainCanvas main_canvas = FindObjectOfType<MainCanvas>();
        int index = transform.GetSiblingIndex();
        theme.disable_BackChecked();
        transform.GetChild(1).gameObject.SetActive(true);
        PlayerPrefs.SetInt("Background", index);
        main_canvas.Background.GetComponent<Image>().sprite = main_canvas.hint_card.Background_list[index];
    }

    public void Set_CardBack()
    {
        Theme_dialog theme = FindObjectOfType<Theme_dialog>();
        MainCanvas main_canvas = FindObjectOfType<MainCanvas>();
        Sprite sprite = Deck_back_sprite.GetComponent<Image>().sprite;
        PlayerPrefs.SetString("Card_Back", theme.cardParentName + "/" + sprite.name);
        main_canvas.Back_card = sprite;
        theme.setSelectedCardBackground();
    }
}
