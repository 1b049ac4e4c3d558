/*
 * Uploads the team's total score as JSON when its GameObject is enabled, showing progress and
 * outcome on popupSend. OnEnable starts ScoreRegister, which reads ids, URL and token from
 * GameManager, builds the body with DictToJsonString and a SHA-256 hash from CreateHash, and posts
 * it. It then reports success or failure and deactivates its own GameObject, so a later activation
 * sends again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using System.Text;

public class ResultController : MonoBehaviour
{
    /// <summary>
    /// Picks the stage league id and URL over the com ones in ScoreRegister.
    /// </summary>
    private bool isStage = true;
    public GameObject popupSend;
    public GameObject buttonSend;

    /* ResultController는 게임이 끝났을 때 서버로 request를 보내는 기능을 포함한 클래스
     * UnityEngine의 컴포넌트로 게임 내 특정 오브젝트와 연결되어야 함
     */


    
    void OnEnable()
    {
        // Coroutine은 OnEnable 내에서 호출 가능
        StartCoroutine(ScoreRegister());
    }

    IEnumerator ScoreRegister()
    {        
        buttonSend.SetActive(false);

        popupSend.GetComponentInChildren<Text>().text = "게임 기록을 서버에 전송하고 있습니다.\n잠시만 기다려 주세요.";
        popupSend.SetActive(true);
        
        /* 게임 기록 전송을 위한 파라미터 세팅 ---------------------------------------------------------------------*/
        var manager = GameManager.manager;
        var leagueId = this.isStage ? manager.config.stgLeagueId : manager.config.comLeagueId;        
        var authUrl = this.isStage ? manager.config.stgAuthUrl : manager.config.comAuthUrl;
        var contestId = manager.config.contestId;
        var teamId = manager.team.teamId;
        var teamToken = manager.team.teamKey;
        var point = manager.GetTotalScore();

        var endpoint = "/result";
        var url = authUrl + endpoint;
        var hash = CreateHash(contestId, leagueId, teamId, teamToken, point);

        Debug.Log("url: " + url);

        // With point 5 the body reads
        // {"contestId":"..","leagueId":"..","gameResult":[{"teamId":"..","teamToken":"..","point":5}],"hash":".."};
        // point is the only unquoted value.
        var jsonData = "{" + DictToJsonString("contestId", contestId) + ","
            + DictToJsonString("leagueId", leagueId) + ",";
        jsonData += DictToJsonString("gameResult") + ":[{" + DictToJsonString("teamId", teamId) + ","
            + DictToJsonString("teamToken", teamToken) + ","
            + DictToJsonString("point", point) + "}],";
        jsonData += DictToJsonString("hash", hash) + "}";
        // Post with a string body form-encodes it, so the upload handler is replaced with the raw
        // UTF-8 JSON bytes and the content type is set to JSON.
        var www = UnityWebRequest.Post(url, jsonData);
        var bytes = new UTF8Encoding().GetBytes(jsonData);
        www.uploadHandler = new UploadHandlerRaw(bytes);
        www.downloadHandler = new DownloadHandlerBuffer();
        www.SetRequestHeader("Content-Type", "application/json");

        /* request 보내기
         * www 변수에 UnityWebRequest, url, GET/POST 상태, body, 헤더 파라미터 등이 포함됨
        */
        yield return www.SendWebRequest();

        // Only HTTP 200 counts as success; any other code logs the error and shows buttonSend
        // again.
        if (www.responseCode == 200)
        {            
            popupSend.GetComponentInChildren<Text>().text = "게임 기록이 서버에 전송 완료되었습니다.";
            this.gameObject.SetActive(false);
        }
        else
        {
            Debug.Log(www.error);
            popupSend.GetComponentInChildren<Text>().text = "전송 실패. 네트워크 상태를 확인해 주세요.";
            this.buttonSend.SetActive(true);
            this.gameObject.SetActive(false);            
        }
        www.Dispose();
    }


    // 서버 전송용 해쉬 만드는 함수
    public string CreateHash(string contestId, string leagueId, string teamId, string teamToken, int point)
    {
        // The hashed text is the fields joined by commas, with the team part in brackets and a
        // trailing comma, e.g. "c,l,[t,k,5],". The digest is returned as 64 lowercase hex
        // characters without dashes.
        string hashingStr = contestId + "," + leagueId + ",[" +
            teamId + "," + teamToken + "," + point + "],";
        Debug.Log("hashing str: " + contestId + "," + leagueId + ",[" + teamId + ",***," + point + "],");
        var crypt = new System.Security.Cryptography.SHA256CryptoServiceProvider();
        byte[] crypto = crypt.ComputeHash(Encoding.UTF8.GetBytes(hashingStr));
        return System.BitConverter.ToString(crypto).Replace("-", "").ToLowerInvariant().Trim();
    }

    // 서버 전송용 json 만드는 함수
    string DictToJsonString(string key)
    {
        string jsonStr = "\"" + key + "\"";
        Debug.Log("jsonStr(string, string): " + jsonStr);
        return jsonStr;
    }

    string DictToJsonString(string key, string value)
    {
        string jsonStr = "\"" + key + "\":\"" + value + "\"";
        // The token value is masked in the log but not in the returned string.
        Debug.Log("jsonStr(string, string): " + (key == "teamToken" ? "\"" + key + "\":\"***\"" : jsonStr));
        return jsonStr;
    }

    string DictToJsonString(string key, int value)
    {        
        string jsonStr = "\"" + key + "\":" + value;
        Debug.Log("jsonStr(string, int): " + jsonStr);
        return jsonStr;
    }
}
