using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Downloads text sheets (CSV rows of stage,key,text) and keeps the rows of one stage by key.
/// </summary>
public class UI_TextDownloader : MonoBehaviour
{
    public string url;                  // the sheets' address; a sheet is url + name + ".csv"

    private Dictionary<string, string> data = new Dictionary<string, string>();

    /// <summary>
    /// Replaces the data with the given sheets' rows for stage_num.
    /// </summary>
    public IEnumerator Init(int stage_num, string[] sheets)
    {
        data.Clear();

        for (int i = 0; i < sheets.Length; i++)
        {
            WWW www = new WWW(url + sheets[i] + ".csv");
            yield return www;

            foreach (string line in www.text.Split('\n'))
            {
                string[] cells = line.TrimEnd('\r').Split(new char[] { ',' }, 3);
                if (cells.Length == 3 && cells[0] == stage_num + "")
                {
                    data[cells[1]] = cells[2].Replace("\\n", "\n");
                }
            }
        }
    }

    public string GetData(string key)
    {
        string text;
        return data.TryGetValue(key, out text) ? text : string.Empty;
    }
}
