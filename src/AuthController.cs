/*
 * Runs the sign-in check each time its GameObject is enabled, as a coroutine so the web request
 * does not block frames. It reads the team id and token from the input fields and accepts a fixed
 * master pair locally. Otherwise it sends a GET to the auth endpoint; on HTTP 200 it stores the
 * team in GameManager and asks LaunchController to enter the chosen mode. On failure it shows a
 * warning through MessageController. In every case it then disables itself, so the next enable
 * starts a new attempt.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class AuthController : MonoBehaviour
{
    public GameObject messageController;
    public GameObject launchController;
    public InputField idInput;
    public InputField keyInput;
    /// <summary>
    /// Stays true within this class, so the stage league id and stage auth URL are the ones read
    /// here.
    /// </summary>
    bool isStage = true;
    const string MASTERID = "PT99990099";
    const string MASTERTOKEN = "<MASTER_TOKEN>";

    private void OnEnable()
    {
        StartCoroutine(Auth());
    }

    IEnumerator Auth()
    {
        GameManager mgr = GameManager.manager;
        string leagueId = isStage ? mgr.config.stgLeagueId : mgr.config.comLeagueId;
        string authUrl = isStage ? mgr.config.stgAuthUrl : mgr.config.comAuthUrl;
        string contestId = mgr.config.contestId;
        // Trimmed so spaces typed around the id or key do not break the master comparison or the
        // server check.
        string teamId = idInput.GetComponentInChildren<Text>().text.Trim();
        string teamToken = keyInput.GetComponentInChildren<Text>().text.Trim();
        
        Debug.Log("teamId: " + teamId);

        bool authResult = false;
        if (teamId.Equals(MASTERID) && teamToken.Equals(MASTERTOKEN))
        {
            authResult = true;
            Debug.Log("success with Master Token");
            // This path does not store the team in GameManager, so the main menu's login label
            // stays as it was.
            launchController.GetComponent<LaunchController>().EnterMode();
        }

        if (!authResult)
        {
            string query = "/check?type=auth";
            string url = authUrl + query;
            if (contestId.Length > 0)
            {
                url = url + "&contestId=" + contestId;
            }

            if (leagueId.Length > 0)
            {
                url = url + "&leagueId=" + leagueId;
            }

            if (teamId.Length > 0)
            {
                url = url + "&teamId=" + teamId;
            }

            if (teamToken.Length > 0)
            {
                url = url + "&teamToken=" + teamToken;
            }
            
            Debug.Log("url: " + Regex.Replace(url, "teamToken=[^&]*", "teamToken=***"));

            UnityWebRequest www = UnityWebRequest.Get(url);
            yield return www.SendWebRequest();

            // Any other code counts as failure, including a network error, where responseCode
            // stays 0.
            if (www.responseCode == 200)
            {
                mgr.team.SetTeamId(teamId);
                mgr.team.SetTeamKey(teamToken);
                Debug.Log("success with " + mgr.team.teamId);
                launchController.GetComponent<LaunchController>().EnterMode();
            }
            else
            {
                messageController.GetComponent<MessageController>()
                    .ShowWarning("온라인 인증에 실패했습니다.\n인증 키 또는 인터넷 연결 상태를 확인하십시오.");
                Debug.Log(www.error);
            }
            www.Dispose();
        }

        // Reached after both outcomes. Disabling lets LaunchController.ClickEnterButton enable the
        // object again and restart the coroutine.
        gameObject.SetActive(false);
    }
}
