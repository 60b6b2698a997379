/*
 * Shows the player's stored coin, gem, magnet and boost counts, top score and marker count, read
 * from DB each time the panel is enabled.
 */
using UnityEngine;

public class mineStats : MonoBehaviour
{
    public GameObject lastObject;
    UILabel gold;
    UILabel Gem;
    UILabel magnet;
    UILabel boost;
    UILabel label_score;
    UILabel label_marker;

    void Awake()
    {
        // Child labels are found once by exact name; a missing child makes Find return null and
        // GetComponent throw.
        gold = gameObject.transform.Find("GoldLabel_count").GetComponent<UILabel>();
        Gem = gameObject.transform.Find("Gem_Label_count").GetComponent<UILabel>();
        magnet = gameObject.transform.Find("magnet_Label_count").GetComponent<UILabel>();
        boost = gameObject.transform.Find("Speed_Label_gold").GetComponent<UILabel>();

        label_score = gameObject.transform.Find("Label_scorecount").GetComponent<UILabel>();
        label_marker = gameObject.transform.Find("Label_markerCount").GetComponent<UILabel>();
    }

    void OnEnable()
    {
        // Refreshed on every enable, so values changed while the panel was hidden appear when it
        // reopens.
        gold.text = DB.getIntForKey("KEY_FOR_NO_OF_TOKEN_COINS").ToString();
        Gem.text = DB.getIntForKey("KEY_NO_OF_KAMIGEM").ToString();
        magnet.text = DB.getIntForKey("KEY_FOR_NO_OF_MAGNET_COINS").ToString();
        boost.text = DB.getIntForKey("KEY_FOR_NO_OF_BOOST_COINS").ToString();

        label_score.text = DB.getIntForKey("KEY_FOR_HIGHEST_SCORE_TILL_NOW").ToString();
        label_marker.text = DB.getIntForKey("KEY_FOR_NO_OF_MARKER").ToString();
    }

    void back()
    {
        // lastObject must be assigned, since it is re-enabled before this panel is deactivated.
        lastObject.SetActive(true);
        gameObject.SetActive(false);
    }

}
