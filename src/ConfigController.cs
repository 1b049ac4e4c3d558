/*
 * Builds the launcher's run configuration and decides whether the game may start. The constructor
 * gets an encoded string from LoadConfig, passes it through CryptController.Decrypt, and hands the
 * result to SetGameManager, which writes fixed values into GameManager.manager.config. Validate
 * then checks the current time against that config's date window. Authenticate either accepts a
 * fixed id and token pair at once or asks OnlineController to check with the server. Because the
 * constructor writes into GameManager.manager, GameManager.Start must already have run, or the
 * fresh Config that Start creates would replace these values.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

public class ConfigController
{
    OnlineController onlineCtrl = new OnlineController();
    CryptController cryptCtrl;
    const string CONFIGPATH = "./Hit1Get4_Data/config.dat";
    const string MASTERID = "PT99990099";
    const string MASTERTOKEN = "<MASTER_TOKEN>";
    const bool ISTEST = false;
    private string logFile = "./Logs/launcher.log";
    
    public ConfigController()
    {
        string encStr = LoadConfig();
        cryptCtrl = new CryptController();
        string rawStr = cryptCtrl.Decrypt(encStr);
        SetGameManager(rawStr);
    }

    public bool Validate()
    {
        Config c = GameManager.manager.config;

        if (c.isLimited)
        {
            // The end bound has one day added so the whole last day is allowed: endDate parses to
            // the first moment of its day, so AddDays(1) moves the limit to the first moment of
            // the next day.
            if (c.startDate > DateTime.Now || DateTime.Now > c.endDate.AddDays(1))
            {
                Debug.Log("Today: " + DateTime.Now.ToString());
                Debug.Log("Start Date: " + c.startDate.ToString());
                Debug.Log("ENd Date: " + c.endDate.ToString());
                Debug.Log("Date Validation failed");
                
                return false;
            } 
        }

        Debug.Log("Validation passed:");
        return true;
    }

    /// <summary>
    /// Returns the encoded config string. A read failure is logged and written to logFile, and the
    /// embedded Base64 string below is what gets returned.
    /// </summary>
    private string LoadConfig()
    {
        if (File.Exists(CONFIGPATH))
        {
            try
            {
                string env = File.ReadAllText(CONFIGPATH);
            }
            catch (Exception e)
            {
                Debug.Log("Loading Config Failed: " + e);
                // Replaces the whole log file with this one exception. WriteAllText throws if the
                // Logs directory does not exist, and nothing here catches that exception.
                File.WriteAllText(logFile, e.ToString(), Encoding.Default);
            }
        }

        // Must stay valid Base64 that decodes to whole 16-byte AES blocks, or Decrypt logs an
        // exception and returns an empty string.
        string data_1 = "Wxt3jCzBqsHnOQIhHy1udup+Bw0NHePJrNUJ3bhZIE0IajcXSEjgN2t5fPOGcOGfbVI6cVlME2TLliTyZTe+wLzUPQLf3xCpP5SYD6yOtZd84/RMzl7d4kbnbzT9fH2gcb40TaTqOdL3SHofOCJz6nxGVSfssx21L6k2f839Se4=";

        return data_1;
    }

    /// <summary>
    /// Turns on the date limit, both modes and online authentication for both, and gives both modes
    /// the same auth URL with different league ids. Config fields not set here keep the defaults
    /// from GameManager.Start.
    /// </summary>
    public void SetGameManager(string values)
    {
        GameManager mgr = GameManager.manager;

        mgr.config.isLimited = true;
        mgr.config.isStgOn = true;
        mgr.config.isComOn = true;
        mgr.config.isStgAuth = true;
        mgr.config.isComAuth = true;
        mgr.config.stgAuthUrl = "https://contest-api.example/api/contests/event/oneshot";
        mgr.config.comAuthUrl = "https://contest-api.example/api/contests/event/oneshot";
        mgr.config.contestId = "CT00000021";
        mgr.config.stgLeagueId = "LG00000090";
        mgr.config.comLeagueId = "LG00000091";
        mgr.config.startDate = DateTime.Parse("2023-09-01");
        mgr.config.endDate = DateTime.Parse("2023-09-12");
    }

    /// <summary>
    /// Returns true for the fixed master pair without any network call. Any other pair gets the
    /// result of OnlineController.AuthCheck, which blocks the calling thread until the HTTP request
    /// finishes or fails.
    /// </summary>
    public bool Authenticate(string authUrl, string contestId, string leagueId, string teamId, string teamToken)
    {
        bool result = false;

        if (teamId.Equals(MASTERID) && teamToken.Equals(MASTERTOKEN))
        {
            return true;
        }

        result = onlineCtrl.AuthCheck(authUrl, contestId, leagueId, teamId, teamToken);

        return result;
    }
}
