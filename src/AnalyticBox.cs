/*
 * Empty MonoBehaviour component with no fields or behaviour of its own.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class AnalyticBox : MonoBehaviour
{

	public AnalyticBox(){}
}
