/*
 * Loads the arena wave record from a binary file and reports the record minus one to the
 * leaderboard whose id is in lb, through Unity's Social API. It also hides the leaderboard button
 * until the arena intro marker file exists. Start does this once. SendScore repeats the same steps
 * when called, and ShowLeaderBoard opens the Google Play Games leaderboard screen.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class LeaderBoard : MonoBehaviour {
    public StoryTeller storyTeller;
    int waveRecord;
    public string lb;
    public GameObject leaderBoardButton;

    /// <summary>
    /// Restricts deserialization to the Int32 type name; any other type in the stream throws
    /// SerializationException, so the cast to int below only sees an int.
    /// </summary>
    class WaveRecordBinder : System.Runtime.Serialization.SerializationBinder
    {
        public override System.Type BindToType(string assemblyName, string typeName)
        {
            if (typeName == typeof(int).FullName)
            {
                return typeof(int);
            }
            throw new System.Runtime.Serialization.SerializationException("Unexpected type: " + typeName);
        }
    }

    void Start () {

        if (System.IO.File.Exists(Application.persistentDataPath + "/arenaRecord"))
        {
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            bf.Binder = new WaveRecordBinder();
            System.IO.FileStream file = System.IO.File.Open(Application.persistentDataPath + "/arenaRecord", System.IO.FileMode.Open);
            waveRecord = (int)bf.Deserialize(file);
            file.Close();
        }

        if (!System.IO.File.Exists(Application.persistentDataPath + "/arenaIntroDone"))
        {
            leaderBoardButton.SetActive(false);
        }

        // waveRecord stays 0 when no record file exists, so nothing is reported; a stored 5 is
        // reported as 4.
        if (waveRecord > 0)
        {
            // The callback only logs the outcome; failures are not retried.
            Social.ReportScore(waveRecord - 1, lb, success => {
                if (success)
                {
                    Debug.Log("Added Score");
                }
                else {
                    Debug.Log("Failed to add Score");
                }
            });
        }
    }

    /// <summary>
    /// Rereads the record file rather than reusing the value loaded in Start, so a record saved
    /// since then is the one reported.
    /// </summary>
    public void SendScore()
    {
        if (System.IO.File.Exists(Application.persistentDataPath + "/arenaRecord"))
        {
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            bf.Binder = new WaveRecordBinder();
            System.IO.FileStream file = System.IO.File.Open(Application.persistentDataPath + "/arenaRecord", System.IO.FileMode.Open);
            waveRecord = (int)bf.Deserialize(file);
            file.Close();
        }

        if (!System.IO.File.Exists(Application.persistentDataPath + "/arenaIntroDone"))
        {
            leaderBoardButton.SetActive(false);
        }

        if (waveRecord > 0)
        {
            Social.ReportScore(waveRecord - 1, lb, success => {
                if (success)
                {
                    Debug.Log("Added Score");
                }
                else
                {
                    Debug.Log("Failed to add Score");
                }
            });
        }
    }

    public void ShowLeaderBoard()
    {
        // lb serves as the leaderboard id both when reporting and when opening the screen.
        GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI(lb);
    }
}
