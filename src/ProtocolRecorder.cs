/*
 * Collects timing samples in memory under a key chosen by the caller, and later writes some of
 * them to a text file. Record appends a sample holding a time and three integers to the list for
 * its key, creating the list on first use. Save walks every key's samples but writes a line only
 * for samples under "PlayEffect". It then saves the whole text as one JSON string to
 * ProtocolRecInfo.txt under Application.dataPath.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class ProtocolRecorder : MonoSingleton<ProtocolRecorder> 
{
    /// <summary>
    /// Each key maps to its samples in the order Record received them.
    /// </summary>
    private Dictionary<string, List<sTimeRecord>> rec = new Dictionary<string,List<sTimeRecord>>();

    void Awake()
    {
        // Keeps the object, and so the recorded samples, alive across scene loads.
        DontDestroyOnLoad(this.gameObject);
    }

    public void Record(string socket, double time, int value1 = 0, int value2 = 0, int value3 = 0 )
    {
        sTimeRecord temp;
        temp = new sTimeRecord();
        temp.recTime = time;
        temp.value1 = value1;
        temp.value2 = value2;
        temp.value3 = value3;

        if (rec.ContainsKey(socket))
        {
            List<sTimeRecord> rs = rec[socket];
            rs.Add(temp);
            rec[socket] = rs;
        }
        else
        {
            List<sTimeRecord> rs = new List<sTimeRecord>();
            rs.Add(temp);
            rec.Add(socket, rs);
        }
    }

    public void Save()
    {
        StringBuilder sb = new StringBuilder();
        sTimeRecord Max = new sTimeRecord();
        int count =0 ;
        double total = 0;

        foreach (KeyValuePair<string, List<sTimeRecord>> kvp in rec)
        {
            count =0;
            total = 0;
            total = 0;
            Max.recTime = 0;

            foreach (sTimeRecord t in kvp.Value)
            {
                total += t.recTime;
                count++;

                if (t.recTime >= Max.recTime)
                    Max = t;
                
                if ( kvp.Key == "PlayEffect"  )
                    sb.Append(kvp.Key + " 時間: " + t.recTime.ToString() + " 編號: " + t.value1.ToString() + " 次數: " + t.value2.ToString() + " 項次: " + t.value3.ToString() ).AppendLine();
            }
        }

        using (StreamWriter sw = new StreamWriter(Application.dataPath + "/ProtocolRecInfo.txt"))
        {
            // Serialising a string produces one quoted JSON string, so the line breaks are written
            // as escape sequences rather than real new lines. The file is overwritten on each
            // Save.
            string json = JsonConvert.SerializeObject(sb.ToString(), Formatting.Indented);
            sw.Write(json);
        }
    }
}
