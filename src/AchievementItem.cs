/*
 * One row in the achievement list. SetData stores the server fields, shows the name as the row
 * title and picks an icon from the achievement id. Check, bound to the row's button, plays the
 * click sound and asks the controller to open the detail panel for this row's id.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementItem : MonoBehaviour 
{
    string id;
    int reward;
    int chips;
    string type;
    int bonus;
    int status;
    string desc;
    string name;
    public Text buddyRanking;
    public Text nationalRanking;
    public Text title;
    public Image image;


    public void SetData (string idInput, int rewardInput, int chipsInput, string typeInput, int bonusInput, int statusInput, string descInput, string nameInput)
    {
        id = idInput;
        reward = rewardInput;
        chips = chipsInput;
        type = typeInput;
        bonus = bonusInput;
        status = statusInput;
        desc = descInput;
        name = nameInput;

        title.text = name;

        // Ids other than these three keep the prefab's default icon.
        if (id.Equals("C0001"))
        {
            image.overrideSprite = Resources.Load<Sprite> ("Textures/Achievement/asset ranking");
        }
        else if (id.Equals("C0002"))
        {
            image.overrideSprite = Resources.Load<Sprite> ("Textures/Achievement/poker king");
        }
        else if (id.Equals("C0003"))
        {
            image.overrideSprite = Resources.Load<Sprite> ("Textures/Achievement/winner ranking");
        }
    }

    public void Check ()
    {
        Camera.main.GetComponent<AudioSource>().Play();

        // This goes through the static reference, so an AchievementController must already have
        // awakened in the scene.
        AchievementController.self.ToggleDetail (id);
    }
}
