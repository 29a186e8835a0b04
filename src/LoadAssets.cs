/*
 * Builds a "more games" panel from an XML list downloaded at start. Start widens the panel,
 * fetches the XML, copies each Android game's store link, thumbnail, large image and title into
 * parallel arrays, saves them to PlayerPrefs, and then starts one coroutine per game for each
 * image. The arrays share one index, so slot i of URL, OpenURL, thumbUrl, GameTitle, Tex,
 * GamesIcon, LargeGame, LargeImage and Selecter all describe the same game. Click handlers take a
 * 1-based button number, open the matching store link and swap the visible banner.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;


public class LoadAssets : MonoBehaviour {

    public string[] URL;
    public string FeatureURL;
    public string[] OpenURL;
    public string FeatureOpenURL;

    public string[] thumbUrl;
    public string[] GameTitle;
    public Text GameTitleText;

    public RawImage Feature;
    public RawImage[] LargeGame;
    public Image[] IconImages;
    public GameObject[] LargeImage;


    public Texture2D FeatureTex;
    public Texture2D[] Tex;
    public RectTransform Panel;
    public RectTransform Cell;
    public GameObject ItemPrefeb;
    /// <summary>
    /// Counts every Game node read, and sets the index of each PlayerPrefs key.
    /// </summary>
    int counter;
    /// <summary>
    /// Next free slot in the parallel arrays.
    /// </summary>
    int counter2;
    public GameObject[] GamesIcon;
    public GameObject[] Selecter;
    public Animator anim;
    public GameObject anrdoid;
    public GameObject ios;
    string SelectedURL = string.Empty;


    public int columnCount = 1;

    public float[] position;
    float targetPosition;
    bool changePosition;

    public GameObject MoreGamesPanel;
    public string MoreGamesURL = "https://moregames.example/MoreGames.xml";


    /// <summary>
    /// The panel trigger fires five seconds after Start whether or not the download has finished.
    /// ChangetoFit runs before the XML is read, so it uses the length URL has when Start begins.
    /// </summary>
    IEnumerator Start()
    {
        ChangetoFit();
        string url = MoreGamesURL;

        StartCoroutine(WaitofLoad(anim));

        WWW www = new WWW(url);
        yield return www;
        if (www.error == null)
        {
            Debug.Log("Loaded following XML " + www.text);
            XmlDocument xmldoc = new XmlDocument();
            xmldoc.LoadXml(www.text);
            // Every array is sized to the number of Android Game nodes. The later loops rely on
            // that length, and ProcessGames relies on it to fill each slot.
            var count = xmldoc.SelectNodes("MoreGames/Android/Game").Count;
            URL = new string[count];
            Tex = new Texture2D[count];
            IconImages = new Image[count];
            OpenURL = new string[count];
            thumbUrl = new string[count];
            GameTitle = new string[count];


            ProcessGames(xmldoc.SelectNodes("MoreGames/Android/Game"));
            anrdoid.SetActive(true);

            // These loops start three downloads per game: the thumbnail goes to the icon, the
            // large image goes to Tex, and the large image goes again to the banner.
            for (int x = 0; x < URL.Length; x++)
            { StartCoroutine(GameLinks(thumbUrl[x], x)); }

            for (int x = 0; x < count; x++)
            { StartCoroutine("GetGamesLinks", x); }

            for (int x = 0; x < URL.Length; x++)
            { StartCoroutine(GetFeature(x)); }

        }
        else
        {
            Debug.Log("ERROR: " + www.error);
        }
    }

    void ProcessGames(XmlNodeList nodes)
    {
        // The counters are fields and are never reset, so a second call would continue the key
        // numbering. With two nodes, the keys are PlayStoreLink0, Thumb0, Large0, PlayStoreLink1
        // and so on.
        foreach (XmlNode node in nodes)
        {
            PlayerPrefs.SetString("PlayStoreLink" + counter, node.SelectSingleNode("PlayStoreLink").InnerText);
            PlayerPrefs.SetString("Thumb" + counter, node.SelectSingleNode("Thumb").InnerText);
            PlayerPrefs.SetString("Large" + counter, node.SelectSingleNode("Large").InnerText);
            if (counter < URL.Length)
            {
                OpenURL[counter2] = node.SelectSingleNode("PlayStoreLink").InnerText;
                thumbUrl[counter2] = node.SelectSingleNode("Thumb").InnerText;
                URL[counter2] = node.SelectSingleNode("Large").InnerText;
                GameTitle[counter2] = node.SelectSingleNode("Title").InnerText;
                counter2++;

            }
            counter++;


        }
    }

    void Update()
    {
    }

    public void ChangetoFit()
    {
        Debug.Log(Panel.rect);

        // Each entry widens the panel by 40 units on both sides; for 3 entries, the left edge
        // moves 120 units left and the right edge moves 120 units right.
        Panel.offsetMin = new Vector2(Panel.offsetMin.x - (40 * URL.Length), Panel.offsetMin.y);
        Panel.offsetMax = new Vector2(Panel.offsetMax.x + (40 * URL.Length), Panel.offsetMax.y);

    }


    IEnumerator GetGamesLinks(int Index)
    {
        string url = URL[Index];

        Texture2D texture = new Texture2D(1, 1);
        WWW www = new WWW(url);


        yield return www;
        www.LoadImageIntoTexture(texture);

        Tex[Index] = texture;

        Debug.Log("Counter =" + Index);


    }


    /// <summary>
    /// FeatureTex keeps whichever banner finished loading last.
    /// </summary>
    IEnumerator GetFeature(int counter)
    {
        string url = URL[counter];
        Texture2D texture = new Texture2D(1, 1);
        WWW www = new WWW(url);
        yield return www;
        www.LoadImageIntoTexture(texture);

        FeatureTex = texture;
        LargeGame[counter].texture = FeatureTex;
    }
    public void OnFeatureClick(int index)
    {
        Application.OpenURL(OpenURL[index]);
    }


    /// <summary>
    /// button is a 1-based number as text, so "3" selects OpenURL[2], Selecter[2] and
    /// LargeImage[2]. Input that isn't a number makes int.Parse throw.
    /// </summary>
    public void OnClicked(string button)
    {
        int index = int.Parse(button);
        SelectedURL = OpenURL[index - 1];
        ButtonSelecter(index);
        foreach (GameObject obj in LargeImage)
        {
            if (obj.activeInHierarchy && obj != LargeImage[index - 1])
            {
                obj.GetComponent<Animator>().SetTrigger("Out");
                StartCoroutine(waitAnimationIn(obj));

            }
        }
        // The chosen banner shows after 0.2 seconds, while other banners that were active play "Out"
        // and are hidden at 0.5 seconds.
        StartCoroutine(waitAnimationOut(LargeImage[index - 1]));
    }
    public void OpenSelectedUrl()
    {
        Application.OpenURL(SelectedURL);
    }


    IEnumerator GameLinks(string url, int i)
    {
        Texture2D texture = new Texture2D(1, 1);
        WWW www = new WWW(url);


        yield return www;
        www.LoadImageIntoTexture(texture);

        Tex[i] = texture;

        // The sprite is cut from the texture's lower-left 160 by 101 pixels, with its pivot at the
        // bottom-left corner.
        GamesIcon[i].GetComponent<Image>().sprite = Sprite.Create(Tex[i],new Rect(0,0,160,101), new Vector2(0, 0));

    }

    public void CloseApp()
    {
        print("Quit MoreGames Panel");
        MoreGamesPanel.SetActive(false);
    }
    IEnumerator WaitofLoad(Animator anim)
    {
        yield return new WaitForSeconds(5f);
        anim.SetTrigger("In");

    }
    public void ButtonSelecter(int i)
    {

        foreach (GameObject obj in Selecter)
        {
            obj.SetActive(false);
        }
        // Every highlight is cleared first, so only the chosen one stays active; i is 1-based,
        // like the numbers passed to OnClicked.
        Selecter[i - 1].SetActive(true);
    }
    IEnumerator waitAnimationOut(GameObject obj)
    {

        yield return new WaitForSeconds(.2f);
        obj.SetActive(true);



    }
    IEnumerator waitAnimationIn(GameObject obj)
    {

        yield return new WaitForSeconds(.5f);
        obj.SetActive(false);




    }
}
