/*
 * Backs two store buttons. RateUs opens this app's page using the identifier read in Awake, and
 * FreeGamesBtn opens a publisher search whose name is chosen from the identifier's first two
 * parts. Both handlers depend on Awake having set bundle first.
 */
using System.Linq;
using UnityEngine;

public class URLButton : MonoBehaviour
{
    string bundle;
    string companyName;

    private void Awake()
    {
            bundle = Application.identifier;
    }

    /// <summary>
    /// Each name uses + where the URL query needs a space.
    /// </summary>
    void SetCompanyName()
    {
        // The company is the identifier's first two parts, "com.evrotro" of "com.evrotro.tanks".
        // When no case matches, companyName keeps its previous value.
        switch (string.Join(".", bundle.Split('.').Take(2)))
        {
            case "com.evrotro":
                companyName = "Publisher+Alpha";
            break;
            case "com.sellatia":
                companyName = "Publisher+Bravo";
            break;
            case "com.zalteza":
                companyName = "Publisher+Charlie";
            break;
            case "com.renvezo":
                companyName = "Publisher+Delta";
            break;
            case "com.bridavan":
                companyName = "Publisher+Echo";
            break;
            case "com.rallerio":
                companyName = "Publisher+Foxtrot";
            break;
            case "com.zalvotec":
                companyName = "Publisher+Golf";
            break;
        }
    }

    public void FreeGamesBtn()
    {
        SetCompanyName();

        // The name is logged only in development builds.
        if(Debug.isDebugBuild)
        Debug.Log(companyName);

        // If no prefix has ever matched, companyName is null, and C# concatenates null as nothing,
        // so the query ends right after pub:.
        Application.OpenURL("market://search?q=pub:" + companyName);

    }

    public void RateUs()
    {
        if(Debug.isDebugBuild)
        Debug.Log(bundle);

        Application.OpenURL("market://details?id=" + bundle);
    }
   
}
