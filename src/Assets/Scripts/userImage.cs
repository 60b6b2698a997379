/*
 * Puts the player's avatar on this object's UITexture, using user.png from persistent data if
 * present and otherwise the bundled avatar.png from streaming assets. It reloads user.png whenever
 * an IMAGE_FETCHED message arrives while enabled.
 */
using System.IO;
using UnityEngine;

public class userImage : MonoBehaviour {

    void OnEnable()
    {
        // Subscribed on enable and removed in OnDisable, so a disabled object ignores fetch
        // notifications.
        Messenger.AddListener<string>("GameMessage.IMAGE_FETCHED", ImageFetched);
        string _localTextFilePath = Application.persistentDataPath + "/user.png";
        string _url = Application.streamingAssetsPath + "/avatar.png";
        // The 1-by-1 size is a placeholder; LoadImage resizes the texture to the decoded image.
        Texture2D texture = new Texture2D(1, 1);

        if (File.Exists(_localTextFilePath))
        {
            byte[] _imageData = File.ReadAllBytes(_localTextFilePath);
            texture.LoadImage(_imageData);
            gameObject.GetComponent<UITexture>().mainTexture = texture;
        }
        else
        {
            byte[] _imageData = File.ReadAllBytes(_url);
            texture.LoadImage(_imageData);
            gameObject.GetComponent<UITexture>().mainTexture = texture;
            return;
        }
       
    }

    public void ImageFetched(string state)
    {
        switch (state)
        {
            case "GameMessage.IMAGE_FETCHED":
                string _localTextFilePath = Application.persistentDataPath + "/user.png";
                Texture2D texture = new Texture2D(1, 1);
                // If user.png is still missing, the current texture is left unchanged.
                if (File.Exists(_localTextFilePath))
                {
                    byte[] _imageData = File.ReadAllBytes(_localTextFilePath);
                    texture.LoadImage(_imageData);
                    gameObject.GetComponent<UITexture>().mainTexture = texture;
                }
                else { return; }
                break;
        }
    }

    void OnDisable()
    {
        Messenger.RemoveListener<string>("GameMessage.IMAGE_FETCHED", ImageFetched);
    }

}
