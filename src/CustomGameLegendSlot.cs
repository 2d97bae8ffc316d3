/*
 * Animates and labels one legend slot in the custom game menu. While the slot sits above Y -40,
 * each frame eases it toward one of three targets. With no legend selected, it returns to its
 * starting position. When the menu has a selected legend that is not this slot, it drops toward Y
 * -10. When it is the selected slot, it moves to selectedPosition. The icon group eases toward Y
 * 1, or toward Y 0 when selected. updateInfo refreshes the portrait and icons from the slot's
 * fields.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class CustomGameLegendSlot : MonoBehaviour
{
	public Transform iconGroup;
	public TextMesh handicapText;
	public SpriteRenderer[] iconRenderers;
	public Sprite[] playerSprites;
	public Sprite[] teamSprites;
	public Sprite[] powerSprites;
	public Transform myTransform;
	public LegendEnum myLegend;
	public Renderer myPortraitRenderer;
	public MenuBrain menuBrain;
	public PlayerStatus playerStatus;
	public int team;
	public LegendPowerSetting legendPowers;
	public int handicap;
	public Vector3 defaultPosition;
	public Transform selectedPosition;
	public bool selected;
	public bool grabHarvey;
	public virtual void Start()
	{
		defaultPosition = myTransform.localPosition;
		// With grabHarvey set, the slot switches to Undertaker once legend 3 has any level other
		// than 0.
		if (grabHarvey && menuBrain.DB.legends[3].level != 0)
		{
			myLegend = LegendEnum.Undertaker;
		}
	}

	public virtual void Update()
	{
		// Below Y -40 the slot is left where it is and no easing runs.
		if (myTransform.localPosition.y > -40)
		{
			if (!selected && menuBrain.selectedCustomLegend == null)
			{
				// A factor of 14 * deltaTime closes about 14/60 of the remaining gap per frame at
				// 60 fps, so the slot slows as it arrives.
				myTransform.localPosition = Vector3.Lerp(myTransform.localPosition, defaultPosition, 14 * Time.deltaTime);
				float getRealValue;
				getRealValue = Mathf.Lerp(iconGroup.localPosition.y, 1, 10 * Time.deltaTime);
				Vector3 iconPosition = iconGroup.localPosition;
				iconPosition.y = getRealValue;
				iconGroup.localPosition = iconPosition;
			}
			else
			{
				if (!selected && menuBrain.selectedCustomLegend != null)
				{
					float getRealValue;
					getRealValue = Mathf.Lerp(myTransform.localPosition.y, -10, 14 * Time.deltaTime);
					Vector3 slotPosition = myTransform.localPosition;
					slotPosition.y = getRealValue;
					myTransform.localPosition = slotPosition;
				}
				else
				{
					if (selected)
					{
						myTransform.position = Vector3.Lerp(myTransform.position, selectedPosition.position, 14 * Time.deltaTime);
						float getRealValue;
						getRealValue = Mathf.Lerp(iconGroup.localPosition.y, 0, 10 * Time.deltaTime);
						Vector3 iconPosition = iconGroup.localPosition;
						iconPosition.y = getRealValue;
						iconGroup.localPosition = iconPosition;
					}
				}
			}
		}
	}

	public void updateInfo()
	{
		// The legend's portrait enum value is used as an index into menuBrain.portraitArt.
		myPortraitRenderer.material.mainTexture = menuBrain.portraitArt[(int)menuBrain.DB.legends[(int)myLegend].portrait];
		// team is 1-based, so team 1 uses teamSprites[0].
		iconRenderers[1].sprite = teamSprites[team - 1];
		if (playerStatus == PlayerStatus.player)
		{
			iconRenderers[0].sprite = playerSprites[0];
		}
		else
		{
			iconRenderers[0].sprite = playerSprites[1];
		}
		if (legendPowers == LegendPowerSetting.normal)
		{
			iconRenderers[2].sprite = powerSprites[0];
		}
		else
		{
			iconRenderers[2].sprite = powerSprites[1];
		}
		handicapText.text = handicap.ToString();
	}
}
