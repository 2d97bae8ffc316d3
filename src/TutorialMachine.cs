/*
 * Runs a scripted tutorial by watching flags that MotherBrain raises and answering each one with a
 * cinematic. Each frame, forceStep entries can jump the step index ahead for the current round.
 * The current TutorialStep's type is then matched against its MotherBrain flag. On a match, the
 * step's cinematic is forced, the flag is cleared and the index advances.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class TutorialMachine : MonoBehaviour
{
	public MotherBrain motherBrain;

	public Database DB;

	public int myMap;

	public Vector2[] forceStep;

	public TutorialStep[] tutorialSteps;

	/// <summary>
	/// Index into tutorialSteps; it never decreases, growing by one per completed step or by a
	/// forceStep jump.
	/// </summary>
	private int currentStep;

	public virtual void Start()
	{
		if (GameObject.Find("MOTHERBRAIN"))
		{
			motherBrain = (MotherBrain)GameObject.Find("MOTHERBRAIN").GetComponent(typeof(MotherBrain));
		}
		// DB is looked up only when it is not already assigned, while motherBrain is replaced
		// whenever MOTHERBRAIN is found.
		if (!DB && GameObject.Find("DATABASE"))
		{
			DB = (Database)GameObject.Find("DATABASE").GetComponent(typeof(Database));
		}
	}

	public virtual void Update()
	{
		// On any other map the component disables itself, so only the level whose index equals
		// myMap runs this tutorial.
		if (DB && DB.levelToLoad != myMap)
		{
			enabled = false;
		}
		else
		{
			if (!(DB && motherBrain))
			{
				return;
			}
			// Each forceStep is (round, step): for example, (3, 5) moves currentStep from 2 to 5
			// during round 3, but a lower step never moves it backwards.
			for (int i = 0; i < Extensions.get_length(forceStep); i++)
			{
				if (motherBrain.currentRound == forceStep[i].x && currentStep < forceStep[i].y)
				{
					currentStep = (int)forceStep[i].y;
				}
			}
			// Past the last step, or while a cinematic is playing, no step is checked.
			if (currentStep >= Extensions.get_length(tutorialSteps) || motherBrain.cinematicMode)
			{
				return;
			}
			// At most one step is handled per frame, and each branch clears the flag it used so
			// the same event cannot also complete the next step.
			if (tutorialSteps[currentStep].stepType == TutorialStepType.selectedRestrictedTile && motherBrain.lastTappedTile && motherBrain.lastTappedTile.r == motherBrain.restrictInputToTile.x && motherBrain.lastTappedTile.c == motherBrain.restrictInputToTile.y)
			{
				motherBrain.forceCinematic(tutorialSteps[currentStep].cinematicToTrigger);
				// Clearing the tapped tile stops the same tap from satisfying a later
				// restricted-tile step.
				motherBrain.lastTappedTile = null;
				currentStep++;
			}
			else if (tutorialSteps[currentStep].stepType == TutorialStepType.connedEnemy && motherBrain.conTutorial)
			{
				motherBrain.forceCinematic(tutorialSteps[currentStep].cinematicToTrigger);
				motherBrain.conTutorial = false;
				currentStep++;
			}
			else if (tutorialSteps[currentStep].stepType == TutorialStepType.combat && motherBrain.combatTutorial)
			{
				motherBrain.forceCinematic(tutorialSteps[currentStep].cinematicToTrigger);
				motherBrain.combatTutorial = false;
				currentStep++;
			}
			else if (tutorialSteps[currentStep].stepType == TutorialStepType.finalizedPurchase && motherBrain.finalizePurchaseTutorial)
			{
				motherBrain.forceCinematic(tutorialSteps[currentStep].cinematicToTrigger);
				motherBrain.finalizePurchaseTutorial = false;
				currentStep++;
			}
			else if (tutorialSteps[currentStep].stepType == TutorialStepType.captureComplete && motherBrain.captureCompleteTutorial)
			{
				motherBrain.forceCinematic(tutorialSteps[currentStep].cinematicToTrigger);
				motherBrain.captureCompleteTutorial = false;
				currentStep++;
			}
			else if (tutorialSteps[currentStep].stepType == TutorialStepType.boughtUnit && motherBrain.purchaseTutorial)
			{
				motherBrain.forceCinematic(tutorialSteps[currentStep].cinematicToTrigger);
				motherBrain.purchaseTutorial = false;
				currentStep++;
			}
			else if (tutorialSteps[currentStep].stepType == TutorialStepType.selectedRifleman && motherBrain.riflemanTutorial)
			{
				motherBrain.forceCinematic(tutorialSteps[currentStep].cinematicToTrigger);
				motherBrain.riflemanTutorial = false;
				currentStep++;
			}
		}
	}

	public virtual void Main()
	{
	}
}
