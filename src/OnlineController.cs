/*
 * Talks to the contest server using blocking HttpWebRequest calls. AuthCheck builds a GET query
 * from contest, league, team id and token, and returns true only for HTTP 200. ScoreRegister
 * builds a JSON body by joining strings, adds a SHA-256 hash of the same values, and posts it to
 * the result endpoint. Both request helpers reduce their outcome to "result ok", "bad request" or
 * "connection failed", and callers compare against these exact strings. Each call blocks its
 * thread until a response or an exception arrives.
 */
using System;
using System.Text;
using System.Net;
using System.IO;
using static System.Net.WebRequestMethods;
using UnityEngine;
using UnityEngine.Networking;
using System.Text.RegularExpressions;
using System.Security.Cryptography;

public class OnlineController
{
    public bool AuthCheck(string url, string contestId, string leagueId, string teamId, string teamToken)
    {
        // Empty values are left out of the query. Values are appended as they are, without URL
        // encoding, so they must already be URL-safe.
        string query = "/check?type=auth";
        url += query;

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

        // Before logging, the regex masks the token value from "teamToken=" up to the next & or
        // the end of the URL.
        Debug.Log("url: " + Regex.Replace(url, "teamToken=[^&]*", "teamToken=***"));
        string response = GetRequest(url);

        if (response != "result ok")
        {
            return false;
        }

        return true;
    }

    private string GetRequest(string url)
    {
        try
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.ContentType = "application/json";
            request.Method = "GET";

            using (var response = (HttpWebResponse)request.GetResponse())
            {
                using (var streamReader = new StreamReader(response.GetResponseStream()))
                {
                    Debug.Log("response.StatusCode: " + response.StatusCode);

                    // GetResponse throws WebException for 4xx and 5xx replies, so those reach the
                    // catch and come back as "connection failed". "bad request" is returned only
                    // for other successful codes such as 201.
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        return "result ok";
                    }
                    
                    return "bad request";
                }
            }
        }
        catch (Exception e)
        {
            Debug.Log(e);
        }
        return "connection failed";
    }

    private string PostRequest(string url, string data)
    {
        try
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.ContentType = "application/json";
            request.Method = "POST";

            using (var streamWriter = new StreamWriter(request.GetRequestStream()))
            {
                streamWriter.Write(data);
                streamWriter.Flush();
                // Closing the writer closes the request stream, which must happen before
                // GetResponse sends the request.
                streamWriter.Close();

                using (var response = (HttpWebResponse)request.GetResponse())
                {
                    using (var streamReader = new StreamReader(response.GetResponseStream()))
                    {
                        Debug.Log("response.StatusCode: " + response.StatusCode);

                        if (response.StatusCode == HttpStatusCode.OK)
                        {
                            return "result ok";
                        }

                        return "bad request";
                    }
                }
            }
        }
        catch (Exception e)
        {
            Debug.Log(e);
        }
        return "connection failed";
    }

    /// <summary>
    /// Returns only the quoted key, for places where the caller adds its own ":" and a value that
    /// is not a string, such as an array. Keys and values are not escaped, so they must not contain
    /// quotes or backslashes.
    /// </summary>
    private string DictToJsonString(string key)
    {
        string jsonStr = "\"" + key + "\"";
        Debug.Log("jsonStr(string, string): " + jsonStr);

        return jsonStr;
    }

    private string DictToJsonString(string key, string value)
    {
        string jsonStr = "\"" + key + "\":\"" + value + "\"";
        Debug.Log("jsonStr(string, string): " + jsonStr);

        return jsonStr;
    }

    /// <summary>
    /// Writes the number without quotes, so point appears as a JSON number.
    /// </summary>
    private string DictToJsonString(string key, int value)
    {
        string jsonStr = "\"" + key + "\":" + value;
        Debug.Log("jsonStr(string, int): " + jsonStr);

        return jsonStr;
    }

    public string CreateHash(string str)
    {
        Debug.Log("CreateHash: " + str);
        SHA256CryptoServiceProvider provider = new SHA256CryptoServiceProvider();
        byte[] inputBytes = Encoding.UTF8.GetBytes(str);

        // BitConverter produces text like "AB-CD-...", so removing the dashes and lowering the
        // case gives 64 lowercase hex digits for SHA-256.
        return BitConverter.ToString(provider.ComputeHash(inputBytes))
            .Replace("-", "").ToLowerInvariant().Trim();
    }

    /// <summary>
    /// Hashes the values joined by commas, with the team part in brackets and a trailing comma. For
    /// example, contest "C", league "L", team "T", token "K" and point 7 give the input
    /// "C,L,[T,K,7],".
    /// </summary>
    public string CreateHash(string contestId, string leagueId, string teamId, string teamToken, int point)
    {
        string str = (contestId + ',' + leagueId + ",[" + teamId + ',' + teamToken + ',' + point + "],");
        Debug.Log("hashing str: " + str);
        SHA256CryptoServiceProvider provider = new SHA256CryptoServiceProvider();
        byte[] inputBytes = Encoding.UTF8.GetBytes(str);

        return BitConverter.ToString(provider.ComputeHash(inputBytes))
            .Replace("-", "").ToLowerInvariant().Trim();
    }

    /// <summary>
    /// Posts a body shaped as
    /// {"contestId":..,"leagueId":..,"gameResult":[{"teamId":..,"teamToken":..,"point":n}],"hash":..}
    /// and returns PostRequest's status string.
    /// </summary>
    public string ScoreRegister(string url, string contestId, string leagueId, string teamId, string teamToken, int score)
    {
        string query = "/result";
        string apiUrl = url + query;
        // The hash uses the same contestId, leagueId, teamId, teamToken and score as the JSON
        // body, so the body and its hash always describe the same result.
        string hash = CreateHash(contestId, leagueId, teamId, teamToken, score);
        string jsonData = "{" 
            + DictToJsonString("contestId", contestId) 
            + "," 
            + DictToJsonString("leagueId", leagueId)
            + ","; 
        jsonData += 
            DictToJsonString("gameResult") + ":" 
            + "["
                + "{" 
                + DictToJsonString("teamId", teamId)
                + "," 
                + DictToJsonString("teamToken", teamToken)
                + "," 
                + DictToJsonString("point", score)
                + "}" 
            +"]"
            + ",";
        jsonData += DictToJsonString("hash", hash) 
            + "}";

        Debug.Log("apiUrl: " + apiUrl);
        Debug.Log("jsonData: " + jsonData);
        string response = PostRequest(apiUrl, jsonData);

        return response;
    }
}
