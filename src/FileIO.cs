using System;
using UnityEngine;

[Serializable]
public class FileIO : MonoBehaviour
{
    private System.IO.StreamWriter sw;

    private System.IO.StreamReader sr;

    public virtual void Update()
    {
        // Pressing i writes the test file and pressing o reads it back and prints it.
        if (Input.GetKeyDown("i"))
            Save();
        else if (Input.GetKeyDown("o"))
            Load();
    }

    public virtual void Save()
    {
        sw = new System.IO.StreamWriter(Application.persistentDataPath + "/gameInfo.txt");
        sw.Write("TestString");
        sw.Close();
    }

    public virtual void Load()
    {
        // This throws if the file does not exist yet, that is, if Save has never run.
        sr = new System.IO.StreamReader(Application.persistentDataPath + "/gameInfo.txt");
        string text = sr.ReadToEnd();
        sr.Close();
        MonoBehaviour.print(text);
    }
}
