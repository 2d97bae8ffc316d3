/*
 * Shows its renderer only while the MOTHERBRAIN object is in doodad paint mode and the right or
 * middle mouse button is held; otherwise it hides it every frame.
 */
using System;
using UnityEngine;

[Serializable]
public class DoodadDelete : MonoBehaviour
{
    public Renderer myRenderer;

    public MotherBrain motherBrain;

    public virtual void Awake()
    {
        motherBrain = (MotherBrain)GameObject.Find("MOTHERBRAIN").GetComponent(typeof(MotherBrain));
    }

    public virtual void Update()
    {
        if (motherBrain.paintMode == PaintMode.doodads)
        {
            if (Input.GetMouseButton(1) || Input.GetMouseButton(2))
                myRenderer.enabled = true;
            else
                myRenderer.enabled = false;
        }
        else
            myRenderer.enabled = false;
    }
}
