/*
 * Once Start has found the DATABASE object, copies its androidCloudString into a TextMesh every
 * frame.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class AndroidCloudPrintout : MonoBehaviour
{
	public TextMesh myTextMesh;
	public Database DB;
	public AndroidCloudPrintout(){}
	public virtual void Start()
	{
		if (GameObject.Find("DATABASE"))
		{
			DB = (Database)GameObject.Find("DATABASE").GetComponent(typeof(Database));
		}
	}

	public virtual void Update()
	{
		if (DB)
		{
			myTextMesh.text = DB.androidCloudString;
		}
	}
}
