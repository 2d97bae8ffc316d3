/*
 * Serializable per-slot portrait data: the portrait, an active flag, its transform and renderer,
 * and a default position.
 */
using SmoothMoves;
using System;
using UnityEngine;

[Serializable]
public class PortraitSlotBits
{
    public CharacterPortraitEnum activePortrait;
    public bool active = true;
    public Transform tran;
    public Renderer rend;
    public float defaultPosition;
}
