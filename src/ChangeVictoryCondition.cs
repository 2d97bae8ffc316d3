/*
 * Once a Database is found, it sets the Database's victoryCondition to myCondition only if
 * levelToLoad equals myMap, then disables itself either way. Until the Database is found, it keeps
 * checking every frame.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class ChangeVictoryCondition : MonoBehaviour
{
	public Database DB;
	public int myMap;
	public VictoryCondition myCondition;
	public virtual void Start()
	{
		if (GameObject.Find("DATABASE"))
		{
			DB = (Database)GameObject.Find("DATABASE").GetComponent(typeof(Database));
		}
	}

	public virtual void Update()
	{
		if (DB && DB.levelToLoad != myMap)
		{
			enabled = false;
		}
		else
		{
			if (DB && DB.levelToLoad == myMap)
			{
				DB.victoryCondition = myCondition;
				enabled = false;
			}
		}
	}
}
