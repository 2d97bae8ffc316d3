/*
 * Drives the menu's button actions as Unity coroutines that move UI roots by setting one position
 * axis, toggle visibility flags and wait briefly between steps. Most of them set lockInput to true
 * at the start and back to false after their delays, so taps are ignored during transitions. The
 * in-app purchase flow runs through IAPbuttonState: pressPurchaseButton opens the prompt on the
 * first tap and starts processing on the second, backFromMissionSelect cancels the prompt, and
 * processPurchases reads each booster's x position as a result flag and then returns the UI to its
 * earlier layout.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public partial class MenuBrain : MonoBehaviour {

public IEnumerator backToMainMenu (){
  storyMode = false;
  challengeMode = false;
  legendMode = false;
  lockInput = true;
  soundPool.Play(1);
  mainMenuButtons[0].reset();
  mainMenuButtons[1].reset();
  mainMenuButtons[2].reset();
  mainMenuButtons[3].reset();
  mainMenuButtons[4].reset();
  partialDim = false;
  showLegendSelect = false;
  // The options-open flag is checked before it is cleared below, so options are saved only when
  // returning from the options menu.
  if (showOptionsMenu)
    DB.saveOptionsOnly();
  showOptionsMenu = false;

  Vector3 pos = customMapRoot.localPosition;
  pos.z = -15;
  customMapRoot.localPosition = pos;

  pos = customMapParent.position;
  pos.z = -50;
  customMapParent.position = pos;

  settingUpCustomGame = false;

  pos = optionsRoot.localPosition;
  pos.z = -50;
  optionsRoot.localPosition = pos;

  // Input stays locked during this 0.15 second wait and is unlocked only once the main menu is
  // shown again.
  yield return new WaitForSeconds(0.15f);

  showMainMenu = true;
  lockInput = false;
}

public IEnumerator backFromMissionSelect (){
  Vector3 pos;
  // State 2 means the purchase prompt is open. Here back closes the prompt and sets state 1, and
  // the player stays on mission select.
  if (IAPbuttonState == 2){
    //Cancel the purchase prompt
    soundPool.Play(1);
    IAPbuttonState = 1;

    pos = priceRoot.localPosition;
    pos.y = -50;
    priceRoot.localPosition = pos;

    pos = missionMapRoot.localPosition;
    pos.y = 0.7f;
    missionMapRoot.localPosition = pos;

    pos = chapterTextRoot.localPosition;
    pos.y = 0.41f;
    chapterTextRoot.localPosition = pos;

    IAPCollisionC.enabled = false;
    // The level text is printed again only when a map node is selected. The legend comes from
    // validLegendList at selectedLegendSlot, and the perk is picked by that node's myScore.
    if (selectedMapNode){
      mapTextPrint.printText(DB.legends[(int)validLegendList[selectedLegendSlot]].perkList[selectedMapNode.myScore].description);
      chapterText[0].text = "Level " + selectedMapNode.chapterNumber;
      chapterText[1].text = chapterText[0].text;
    }
  }
  else {
    soundPool.Play(1);
    lockInput = true;
    generateValidLegendList();
    // Each mode restores the legend slot it last used. If neither mode flag is set,
    // selectedLegendSlot keeps its current value.
    if (storyMode)
      selectedLegendSlot = DB.lastStoryLegendSelected;
    if (challengeMode)
      selectedLegendSlot = DB.lastChallengeLegendSelected;

    yield return new WaitForSeconds(0.1f);

    showLegendSelect = true;
    legendSelectMenuScaleRoot.localScale = new Vector3(1, 1, 1);
    pos = legendSelectMenuScaleRoot.localPosition;
    pos.z = 0;
    legendSelectMenuScaleRoot.localPosition = pos;

    showMissionSelect = false;
    pos = mapSelectMenuScaleRoot.localPosition;
    pos.z = -15;
    mapSelectMenuScaleRoot.localPosition = pos;

    legendSelected = false;
    fadeMiddleLegend = false;
    updateLegendSelect();
    lockInput = false;
  }
}

public IEnumerator pressPurchaseButton (){
  chapterText[0].text = "";
  chapterText[1].text = "";
  soundPool.Play(0);
  Vector3 pos;
  // On the second tap, IAPbuttonState is left at 2. processPurchases checks for that state and
  // sets it to 0 on success or 1 on failure.
  if (IAPbuttonState == 2){
    //Second tap: start processing the purchase
    pos = cancelButtonRoot.localPosition;
    pos.y = 100;
    cancelButtonRoot.localPosition = pos;

    pos = priceRoot.localPosition;
    pos.y = -50;
    priceRoot.localPosition = pos;

    pos = processingRoot.localPosition;
    pos.y = -0.497f;
    processingRoot.localPosition = pos;

    purchaseProcessing = true;
    IAPButtonAnimation.press();
  }
  else {
    //First tap: show the price and explanation
    pos = priceRoot.localPosition;
    pos.y = -0.497f;
    priceRoot.localPosition = pos;

    pos = chapterTextRoot.localPosition;
    pos.y = 50;
    chapterTextRoot.localPosition = pos;

    IAPbuttonState = 2;

    pos = missionMapRoot.localPosition;
    pos.y = 50;
    missionMapRoot.localPosition = pos;

    mapTextPrint.printText("This is an@b In-App Purchase@n which will boost this character to@b maximum level@n instantly, unlocking all of their abilities.  Tap the button again to proceed with your purchase.");

    // The collider is enabled only after a 0.1 second delay, so the same tap that opened the
    // prompt does not also trigger a second press.
    yield return new WaitForSeconds(0.1f);

    IAPCollisionC.enabled = true;
  }
}

public IEnumerator processPurchases (){
  Vector3 pos;
  Color successColor;
  // Booster i is paired with DB.legends[i]. Its x position acts as a result flag: above 0.5 means
  // success, below -0.5 means failure, and anything in between is ignored.
  for (int i = 0; i < boosters.Length; i++)
    {
    if (boosters[i].position.x > 0.5f)
      {
      //Purchase succeeded
      pos = boosters[i].position;
      // Setting x back to 0 consumes the flag, so each result is handled only once.
      pos.x = 0;
      boosters[i].position = pos;

      // A successful boost sets the legend to DB.maxLevel and clears its xp. Perks are then
      // unlocked and the data is saved before any UI change.
      DB.legends[i].level = DB.maxLevel;
      DB.legends[i].xp = 0;
      print("Boosting " + DB.legends[i].shortName);
      DB.unlockPerks();
      saveAndUpdateCloud();

      // With the prompt open, the purchase screen is restored. Otherwise the restore-purchases
      // spinner is cleared. A 0.5 second wait happens inside the loop for each handled booster, so
      // one call can span several frames.
      if (IAPbuttonState == 2)
        {
        yield return new WaitForSeconds(0.5f);

        soundPool.Play(4);
        pos = cancelButtonRoot.localPosition;
        pos.y = 2.990995f;
        cancelButtonRoot.localPosition = pos;

        IAPButtonAnimation.reset();
        purchaseProcessing = false;
        IAPbuttonState = 0;

        pos = processingRoot.localPosition;
        pos.y = -50;
        processingRoot.localPosition = pos;

        pos = missionMapRoot.localPosition;
        pos.y = 0.7f;
        missionMapRoot.localPosition = pos;

        pos = chapterTextRoot.localPosition;
        pos.y = 0.41f;
        chapterTextRoot.localPosition = pos;

        // The story map is rebuilt so the boosted legend's new level appears on it.
        buildStoryModeMap((int)validLegendList[selectedLegendSlot]);

        //Show UI
        purchaseText.text = "Purchase Successful!";
        purchaseSuccess.enabled = true;
        successColor = purchaseSuccess.material.color;
        successColor.a = 3;
        purchaseSuccess.material.color = successColor;
        }
      else if (restoringPurchases)
        {
        yield return new WaitForSeconds(0.5f);

        soundPool.Play(4);
        restoringPurchases = false;
        spinny2Renderer.enabled = false;
        restoreButtonAnimation.reset();
        restorePurchaseCollider.enabled = true;
        }
      }
    else if (boosters[i].position.x < -0.5f)
      {
      //Purchase failed
      pos = boosters[i].position;
      pos.x = 0;
      boosters[i].position = pos;

      if (IAPbuttonState == 2)
        {
        yield return new WaitForSeconds(0.5f);

        soundPool.Play(5);
        pos = cancelButtonRoot.localPosition;
        pos.y = 2.990995f;
        cancelButtonRoot.localPosition = pos;

        IAPButtonAnimation.reset();
        purchaseProcessing = false;
        // A failure sets state 1 rather than 0. This is the same state backFromMissionSelect sets
        // when the prompt is cancelled.
        IAPbuttonState = 1;

        pos = processingRoot.localPosition;
        pos.y = -50;
        processingRoot.localPosition = pos;

        pos = missionMapRoot.localPosition;
        pos.y = 0.7f;
        missionMapRoot.localPosition = pos;

        pos = chapterTextRoot.localPosition;
        pos.y = 0.41f;
        chapterTextRoot.localPosition = pos;

        //Show UI
        purchaseText.text = "Purchase Failed";
        purchaseSuccess.enabled = true;
        successColor = purchaseSuccess.material.color;
        successColor.a = 3;
        purchaseSuccess.material.color = successColor;
        }
      else if (restoringPurchases)
        {
        yield return new WaitForSeconds(0.5f);

        soundPool.Play(5);
        restoringPurchases = false;
        spinny2Renderer.enabled = false;
        restoreButtonAnimation.reset();
        restorePurchaseCollider.enabled = true;
        }
      }
    }
}

public IEnumerator openOptionsMenu (){
  lockInput = true;
  soundPool.Play(0);
  mainMenuButtons[4].press();
  // DB.save(false) runs before the menu changes. After two 0.15 second waits the options root is
  // moved to z 0.
  DB.save(false);

  yield return new WaitForSeconds(0.15f);

  partialDim = true;
  showMainMenu = false;

  yield return new WaitForSeconds(0.15f);

  updateOptionsMenu();
  lockInput = false;
  showOptionsMenu = true;
  Vector3 pos = optionsRoot.localPosition;
  pos.z = 0;
  optionsRoot.localPosition = pos;
}

public IEnumerator openCustomGame (){
  lockInput = true;
  soundPool.Play(0);
  mainMenuButtons[2].press();

  // If a "SuspendCustom" entry exists in PlayerPrefs, the saved map string is loaded and the
  // "main" scene starts after one second. The grid setup path below is skipped.
  if (PlayerPrefs.HasKey("SuspendCustom")){
    //Resume the suspended custom game
    DB.victoryCondition = VictoryCondition.lastTeamStanding;
    DB.loadingSuspendedMap = true;
    DB.suspendedMap = PlayerPrefs.GetString("SuspendCustom");
    DB.levelToLoad = 0;
    wipe = true;
    lockInput = true;
    fadeMusic = true;

    yield return new WaitForSeconds(1f);

    SceneManager.LoadScene("main");
  }
  else {
    // madeGrid limits generateGrid to a single call across repeated visits to the custom game
    // screen.
    if (!madeGrid){
      generateGrid();
      madeGrid = true;
    }

    yield return new WaitForSeconds(0.15f);

    partialDim = true;
    showMainMenu = false;

    yield return new WaitForSeconds(0.15f);

    lockInput = false;
    Vector3 pos = customMapRoot.localPosition;
    pos.z = 0;
    customMapRoot.localPosition = pos;
    settingUpCustomGame = true;
    displayMap();
  }
}

public IEnumerator syncCloudData (){
  lockInput = true;
  soundPool.Play(4);
  iCloudButton.press();
  grabCloudData();

  // Input stays locked for half a second after grabCloudData is called, then the button is reset.
  yield return new WaitForSeconds(0.5f);

  iCloudButton.reset();
  lockInput = false;
}

public IEnumerator OLDMAINLOOP (float initialDelay){
  lockInput = true;
  yield return new WaitForSeconds(initialDelay);
  
  // Unlocking takes priority over level-up, so each call shows at most one toast. A legend is
  // unlocked only while its level is 0, and it is raised to 1.
  if (DB.unlockLegend != -1 && DB.legends[DB.unlockLegend].level == 0){
  	toastTitleText[0].text = "Unlock!";
  	toastTitleText[1].text = "Unlock!";
  	DB.legends[DB.unlockLegend].level = 1;
    soundPool.Play(4);
    toastAnimator.localScale = new Vector3(0,0,0);
    showToastWindow = true;
    string shortName = DB.legends[DB.unlockLegend].shortName;
    // Unlocking the Ghast legend shows a different message from other unlocks.
    if (DB.unlockLegend == (int)LegendEnum.Ghast)
   		toastField.printText("@bAll Living Legends@n are now unlocked.  In addition, you can now@b play as any legend in Story Mode.");
   	else
    	toastField.printText("@b"+shortName+"@n is now available to play in@b Challenge Mode@n and@b Custom Games.");
    //Update DB  
	DB.unlockLegend = -1;
    DB.unlockPerks();
    saveAndUpdateCloud();
    }
  else if (DB.levelsGained > 0){
  	toastTitleText[0].text = "Level Up!";
  	toastTitleText[1].text = "Level Up!";
    soundPool.Play(4);
    toastAnimator.localScale = new Vector3(0,0,0);
    showToastWindow = true;
    int legendLevel = DB.legends[(int)DB.soloLegend].level;     //level, from game - (gain #)
    // The perk index counts back from the current level. For example, level 5 with 2 levels gained
    // gives perkOrder[3]. levelsGained then drops to 1, so the next call announces perkOrder[4].
    int perkToAnnounce = legendLevel - DB.levelsGained;
    int perkOrder = DB.legends[(int)DB.soloLegend].perkOrder[perkToAnnounce];
    string perkDescription = DB.legends[(int)DB.soloLegend].perkList[perkOrder].description;
    toastField.printText(perkDescription);
    DB.levelsGained -= 1; 
  }
  
  // An unlock target that already has a level is cleared without a toast. After the unlock branch
  // runs, the value is already -1.
  if (DB.unlockLegend != -1 && DB.legends[DB.unlockLegend].level != 0) //if not a local play, player has a shot at the level
    DB.unlockLegend = -1;
      
  lockInput = false;
  
}//end of oldmainloop

public IEnumerator confirmCustomMap (){
  lockInput = true;
  soundPool.Play(0);
  selectMapButton.press();

  yield return new WaitForSeconds(0.15f);

  // The custom map picker and its parent are moved to z -50, and the details root is moved to z 0.
  // updateCustomDetails then fills in the details.
  selectMapButton.reset();
  Vector3 pos = customMapRoot.localPosition;
  pos.z = -50;
  customMapRoot.localPosition = pos;

  pos = customMapParent.localPosition;
  pos.z = -50;
  customMapParent.localPosition = pos;

  lockInput = false;
  pos = customDetailsRoot.localPosition;
  pos.z = 0;
  customDetailsRoot.localPosition = pos;
  updateCustomDetails();
}

}
