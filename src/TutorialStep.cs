/*
 * Pairs a tutorial step type with the cinematic number it triggers.
 */
using System;

[Serializable]
public class TutorialStep
{
	public TutorialStepType stepType;

	public int cinematicToTrigger;
}
