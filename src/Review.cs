/*
 * Button handlers that open outside pages: a store review page whose address comes from
 * Act.ActData under "reviewurl", a fixed app page, a social page, and a bug-report mail draft.
 * Start fills the addresses and builds a URL-escaped mail subject. Each public Pre method first
 * sets AdInterstitial.IsExclusion when AdUtility.IsAd is true. It then passes a menu key to
 * ReviewAction, which picks the page to open.
 */
using UnityEngine;

public class Review : MonoBehaviour {

    private string twitter_url = string.Empty;
    private string review_url = string.Empty;
    private string asobi_url = string.Empty;
    public string email = "None";
    public string subject;

    // Use this for initialization
    void Start () {
        twitter_url = "https://twitter.com/example_studio?lang=ja";
        review_url = Act.ActData.GetString("reviewurl");
        asobi_url = "http://link.example/app";
        
        //ここから作者のメアド
        email = "support@mail.example";
        //ゲーム名（変更必至）
        subject = "修理屋：不具合報告";
        
        subject = WWW.EscapeURL(subject).Replace("+", "%20");
        
        //バージョン申告（変更有）
        subject += "verandroid_100"; 
    }

    /// <summary>
    /// レビュー前処理
    /// </summary>
    public void PreReview(){
            if(AdUtility.IsAd)AdInterstitial.IsExclusion = true;
            ReviewAction("Review");
    }
    
    /// <summary>
    /// あそびごころ前処理
    /// </summary>
    public void PreAsobi(){
            if(AdUtility.IsAd)AdInterstitial.IsExclusion = true;
            ReviewAction("Asobi");
    }
    
    /// <summary>
    /// 不具合報告前処理
    /// </summary>
    public void PreReport(){
            if(AdUtility.IsAd)AdInterstitial.IsExclusion = true;
            ReviewAction("Report");
    }

    /// <summary>
    /// ツイッター前処理
    /// </summary>
    public void PreTwitter(){
            if(AdUtility.IsAd)AdInterstitial.IsExclusion = true;
            ReviewAction("Twitter");
    }

    /// <summary>
    /// 各ボタンのレビュー誘導処理
    /// </summary>
    private void ReviewAction(string menu){
        // A menu key that matches no case opens nothing.
        switch (menu)
        {
            case "Review":
                // The first tap stores ReviewFin = 1 in PlayerPrefs, and both branches open the
                // same review page, so the flag only records that the page was opened at least
                // once.
                if (PlayerPrefs.GetInt("ReviewFin") != 1){
                    PlayerPrefs.SetInt("ReviewFin", 1);
                    Application.OpenURL(review_url);
                }else if(PlayerPrefs.GetInt("ReviewFin") == 1){
                    Application.OpenURL(review_url);
                }
                break;

            case "Report":
                Application.OpenURL("mailto:" + email + "?subject=" + subject);
                break;

            case "Asobi":
                Application.OpenURL(asobi_url);
                break;

            case "Twitter":
                Application.OpenURL(twitter_url);
                break;
        }
    }
}
