/*
 * Drives the village story one frame at a time through a set of separate step counters: the main
 * float storyStep (or the rune cutscene while rune is set), plus arenaPetStoryStep, bankGuyIntro,
 * dungeonTypeIntroStoryStep, signInGuyIntro and smithStoryStep, which run side by side in the same
 * frame. Each step usually waits on the shared storyTimer, a left click while a mouseOver flag is
 * set, a menu in handleMenus or a marker file. It then shows a localized line via
 * message.setMessage(languageManager.GetText(n), …), toggles arrows and objects, zeroes storyTimer
 * and moves its counter on. Progress that must survive a restart is stored as empty marker files
 * under persistentDataPath, and their existence gates whole blocks on later runs. storyTimer only
 * advances while no message or dialog is open, and is pushed past every delay when a dialog is
 * closed. The frame ends by upper-casing the two quest texts that the steps wrote.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

public partial class StoryTeller : MonoBehaviour
{
    /// <summary>
    /// Runs once per frame. The blocks below depend on their order: the timer bookkeeping and the
    /// frame-wide flag resets come first, so every step machine further down sees this frame's
    /// storyTimer and cleared exit flags. A step that writes quest text also relies on the
    /// upper-casing at the very end, which happens before the frame is drawn.
    /// </summary>
    void Update()
    {
        // Locking the player shows the letterbox bars only after a short hold. lockPlayerTimer
        // counts the seconds lockPlayer has been held. For example, a lock that lasts 0.3 s and is
        // then released never shows the bars, because the timer is reset before it passes 0.5.
        if (lockPlayer)
        {
            lockPlayerTimer += Time.deltaTime;
            // The half-second threshold keeps one-frame locks, such as a step that locks and
            // unlocks again quickly, from flashing the bars.
            if (lockPlayerTimer > .5f)
            {
                if (!blackBars.activeSelf)
                {
                    blackBars.SetActive(true);
                }
            }
        }
        else
        {
            // Resetting on every unlocked frame means each new lock waits the full half second
            // again, rather than carrying time over from an earlier lock.
            lockPlayerTimer = 0f;
            // The bars stay up after unlocking while a message is still on screen. They are hidden
            // only once both lockPlayer is false and no message is shown.
            if (blackBars.activeSelf && !message.show)
            {
                blackBars.SetActive(false);
            }
        }

        // Ad setup is only attempted in a built player and never in the editor.
        if (!Application.isEditor)
        {
            // Because of the OR, Initialize is called again on every frame where the SDK is either
            // not initialized or initialized but not yet ready, until both checks pass.
            if(!Advertisement.isInitialized||!Advertisement.IsReady())
            {
                Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID");
            }
        }

        // storyTimer is the one clock shared by every step machine in this method. It only
        // advances while no message is shown and the message is not in dialog mode. A wait such as
        // "storyTimer > 1f" therefore measures time after the player dismissed the previous line,
        // not time since that line appeared.
        if (!message.show && !message.isDialog) { storyTimer += Time.deltaTime; }

        // Closing a dialog pushes storyTimer to 99, which is more than every literal delay used
        // below (the longest is 22 seconds). Whatever step is waiting therefore fires in this same
        // frame, because the step checks run after this one. closeMsg is consumed here, so the
        // jump happens once per close.
        if (message.show && message.isDialog && message.closeMsg)
        {
            storyTimer = 99f;
            message.closeMsg = false;
        }

        // The FatKilled marker is polled from disk on every frame. A marker written elsewhere
        // shows fairyGo from the next Update onward, and the activeSelf check avoids calling
        // SetActive again once it is visible.
        if (File.Exists(persistentDataPath + "/FatKilled") && !fairyGo.activeSelf)
        {
            fairyGo.SetActive(true);
        }

        // dungeon_10 is only ever set to true here and never cleared in this method. Step 118 of
        // the main story waits on it.
        if (File.Exists(persistentDataPath + "/Dungeon_10")) { dungeon_10 = true; }
        
        // The two add-food image tints follow ad readiness only when running in the editor.
        if(Application.isEditor)
        {
            // The ready check is skipped during the food tutorial sub-steps 31.1 and 31.2, which
            // forces connectionColor while that tutorial points at the button. The exact float
            // comparison works because those steps are set by assigning the same literals.
            if(!Advertisement.IsReady() && storyStep != 31.1f && storyStep != 31.2f)
            {
                addFoodImage.color = noConnectionColor;
                addFoodImage_2.color = noConnectionColor;
            }
            else
            {
                addFoodImage.color = connectionColor;
                addFoodImage_2.color = connectionColor;
            }
        }

        // The three exit flags are cleared at the top of every frame. The later assignments of
        // exitDungeon = true in steps 144 and 145 therefore last only until the next Update of
        // this component, so any reader must pick them up within that frame or the next.
        if (globalControll)
        {
            globalControll.exitDungeon = false;
            globalControll.exitArena = false;
            globalControll.exitCowLevel = false;
        }

        //update day reward
        if (File.Exists(persistentDataPath + "/signInGuy") && File.Exists(persistentDataPath + "/petDone") && updateTimes.daysCounter >= 5 && !File.Exists(persistentDataPath + "/Pedo_Pet_Done")) { getPedoPet = true; }

        //first arena pet
        if (getSecondPet)
        {
            // The second-pet machine. Each branch waits on storyTimer, performs one action, zeroes
            // the timer and moves arenaPetStoryStep on. Steps 0–9 are the first meeting, 10 is the
            // resting state when no cookie was available, and 11–20 feed a cookie and roll a
            // skill. Steps 22–25 are entered by clicking the arena guy again, and they loop back
            // into 11.
            if (arenaPetStoryStep == 0)
            {
                // The opening wait is 4 seconds of message-free time, counted from whenever
                // storyTimer was last zeroed by any machine, since they all share it.
                if (storyTimer > 4f)
                {
                    if (!arenaGuyTheme.activeSelf) { arenaGuyTheme.SetActive(true); }
                    // The clip is played at the main camera's position so that it is heard at full
                    // positional volume wherever the scene is.
                    AudioSource.PlayClipAtPoint(pssstClip, Camera.main.transform.position, 1f);
                    storyTimer = 0f;
                    arenaPetStoryStep++;
                }
            }
            else if (arenaPetStoryStep == 1)
            {
                if (storyTimer > 1f)
                {
                    // Without a languageManager the line is skipped, but the step still advances.
                    // The sequence keeps moving rather than stalling on a missing text source.
                    if (languageManager) { message.setMessage(languageManager.GetText(462), false, false); }
                    storyTimer = 0f;
                    arenaPetStoryStep++;
                }
            }
            else if (arenaPetStoryStep == 2)
            {
                if (storyTimer > .5f)
                {
                    // Setting mouseClickPos moves the player's walk target. The player walks up to
                    // arenaGuyTalkPos_2 as if the spot had been clicked.
                    playerMenu.mouseClickPos = arenaGuyTalkPos_2.position;
                    storyTimer = 0f;
                    arenaPetStoryStep++;
                }
            }
            else if (arenaPetStoryStep == 3)
            {
                if (storyTimer > 1.5f)
                {
                    // This and the next two lines use the same 0.5-second gap. Because the timer
                    // pauses while a message is shown, each gap starts when the previous line is
                    // dismissed.
                    if (languageManager) { message.setMessage(languageManager.GetText(463), false, true); }
                    storyTimer = 0f;
                    arenaPetStoryStep++;
                }
            }
            else if (arenaPetStoryStep == 4)
            {
                if (storyTimer > .5f)
                {
                    if (languageManager) { message.setMessage(languageManager.GetText(464), false, true); }
                    storyTimer = 0f;
                    arenaPetStoryStep++;
                }
            }
            else if (arenaPetStoryStep == 5)
            {
                if (storyTimer > .5f)
                {
                    if (languageManager) { message.setMessage(languageManager.GetText(465), false, true); }
                    storyTimer = 0f;
                    arenaPetStoryStep++;
                }
            }
            else if (arenaPetStoryStep == 6)
            {
                if (storyTimer > .5f)
                {
                    // The last line of the meeting before the pet is shown following the player.
                    if (languageManager) { message.setMessage(languageManager.GetText(466), false, false); }
                    storyTimer = 0f;
                    arenaPetStoryStep++;
                }
            }
            else if (arenaPetStoryStep == 7)
            {
                if (storyTimer > 1f)
                {
                    // The reward pet starts following. followPetNumber = 2 records that the arena
                    // pet is the current follower, which step 19 later reads to decide which pet
                    // to stop.
                    arenaPetReward.followPlayer = true;
                    globalControll.followPetNumber = 2;

                    storyTimer = 0f;
                    arenaPetStoryStep++;
                }
            }
            else if (arenaPetStoryStep == 8)
            {
                // Between 0.8 and 1.5 seconds the Jump flag is set on every frame. It is then
                // cleared in the same frame as the next line, which gives roughly a 0.7-second
                // jump animation.
                if (storyTimer > .8f)
                {
                    // GetComponentInChildren is called each frame in this window, so the Animator
                    // must be on the reward pet or one of its children.
                    arenaPetReward.GetComponentInChildren<Animator>().SetBool("Jump", true);
                }

                if (storyTimer > 1.5f)
                {
                    arenaPetReward.GetComponentInChildren<Animator>().SetBool("Jump", false);
                    if (languageManager) { message.setMessage(languageManager.GetText(467), false, true); }
                    storyTimer = 0f;
                    arenaPetStoryStep++;
                }
            }
            else if (arenaPetStoryStep == 9)
            {
                // Step 9 ends the meeting. The reward pet stops following and its upgrade button
                // and skill image are revealed. What happens next depends on the cookie count.
                if (storyTimer > 1.5f)
                {
                    arenaPetReward.followPlayer = false;
                    if (!arenaPetReward.upgradeButton.activeSelf) { arenaPetReward.upgradeButton.SetActive(true); }
                    if (!arenaPetReward.skillImage.activeSelf) { arenaPetReward.skillImage.SetActive(true); }

                    // The marker is created before the cookie check. This first-time branch
                    // therefore runs at most once per save.
                    if (!File.Exists(persistentDataPath + "/arenePetPart_1"))
                    {
                        File.Create(persistentDataPath + "/arenePetPart_1").Dispose();

                        // With at least one cookie, the machine jumps straight to the cookie intro
                        // at 11 and skips 10. With none, the player is released, the first pet
                        // follows again and the machine rests at 10.
                        if (globalControll.cookies > 0)
                        {
                            message.setMessage(languageManager.GetText(468), false, false);
                            storyTimer = 0f;
                            arenaPetStoryStep = 11;

                        }
                        else
                        {
                            message.setMessage(languageManager.GetText(469), false, false);
                            // Releasing here restores movement, fast travel and the first pet as
                            // follower, so the player can go and find a cookie.
                            lockPlayer = false;
                            fastTravel.travelEnabled = true;
                            pet_1.followPlayer = true;
                            globalControll.followPetNumber = 1;
                            storyTimer = 0f;
                            arenaPetStoryStep++;
                        }
                    }
                }
            }
            else if (arenaPetStoryStep == 10)
            {
                // Step 10 is the resting state when no cookie was spent. Every frame it reasserts
                // fast travel and the first pet following. Nothing in this method moves the
                // counter out of 10.
                fastTravel.travelEnabled = true;
                pet_1.followPlayer = true;
                globalControll.followPetNumber = 1;
            }

            //cookie intro
            else if (arenaPetStoryStep == 11)
            {
                // During the cookie intro the player is pinned at the talk spot on every frame,
                // not just once, so a click elsewhere cannot walk them off.
                playerMenu.mouseClickPos = arenaGuyTalkPos_2.position;
                if (storyTimer > 1.5f)
                {
                    if (!arenaPetCookie.activeSelf) { arenaPetCookie.SetActive(true); }
                    // One cookie is spent when the cookie sprite appears. The cookie count was
                    // only checked back at step 9, so on the replay path through 25 this subtracts
                    // without a fresh check here.
                    globalControll.cookies -= 1;
                    storyTimer = 0f;
                    arenaPetStoryStep++;
                }
            }
            else if (arenaPetStoryStep == 12)
            {
                // The same jump window as step 8: Jump is on from 0.8 seconds and cleared at 1.5
                // seconds together with hiding the cookie.
                if (storyTimer > .8f) { arenaPetReward.GetComponentInChildren<Animator>().SetBool("Jump", true); }

                if (storyTimer > 1.5f)
                {
                    arenaPetReward.GetComponentInChildren<Animator>().SetBool("Jump", false);
                    if (arenaPetCookie.activeSelf) { arenaPetCookie.SetActive(false); }
                    // newSkill = true opens the skill roll. Step 14 keeps calling RandomSkill
                    // until this flag goes false again.
                    arenaPetReward.newSkill = true;
                    storyTimer = 0f;
                    arenaPetStoryStep++;
                }
            }

            else if (arenaPetStoryStep == 13)
            {
                // Following is switched off on every frame of this step, so the pet stays put
                // while the arrow points at it.
                arenaPetReward.followPlayer = false;
                if (storyTimer > .5f)
                {
                    if (!arenaPetRewardArrow.activeSelf) { arenaPetRewardArrow.SetActive(true); }
                    message.setMessage(languageManager.GetText(473), false, false);
                    storyTimer = 0f;
                    arenaPetStoryStep++;
                }
            }
            else if (arenaPetStoryStep == 14)
            {
                //show skill
                if (File.Exists(persistentDataPath + "/pet_1.xml") && !File.Exists(persistentDataPath + "/pet_3.xml"))
                {
                    // The roll is fed pet_1's type alone when only the pet_1 save file exists, or
                    // both pet_1's and pet_3's types when pet_3's file exists too. If pet_1.xml is
                    // missing, neither call is made. This runs on every frame of step 14.
                    arenaPetReward.RandomSkill((int)pet_1.type);

                }
                else if (File.Exists(persistentDataPath + "/pet_1.xml") && File.Exists(persistentDataPath + "/pet_3.xml"))
                {
                    arenaPetReward.RandomSkill((int)pet_1.type, (int)pet_3.type);

                }

                // The step advances only once the reward pet reports that the new skill has been
                // taken. The arrow is then hidden and the level text is shown.
                if (!arenaPetReward.newSkill)
                {
                    if (arenaPetRewardArrow.activeSelf) { arenaPetRewardArrow.SetActive(false); }
                    arenaPetReward.petLevelText.enabled = true;
                    storyTimer = 0f;
                    arenaPetStoryStep++;
                }
            }
            else if (arenaPetStoryStep == 15)
            {
                if (storyTimer > .5f)
                {
                    // The line depends on the pet's type and uses the same text ids 126–131 as the
                    // first pet's story. A type outside these six shows no line, but the step
                    // still advances.
                    if (arenaPetReward.type == Pet.TYPE.agility) { message.setMessage(languageManager.GetText(126), false, true); }
                    else if (arenaPetReward.type == Pet.TYPE.animals) { message.setMessage(languageManager.GetText(127), false, true); }
                    else if (arenaPetReward.type == Pet.TYPE.damage) { message.setMessage(languageManager.GetText(128), false, true); }
                    else if (arenaPetReward.type == Pet.TYPE.health) { message.setMessage(languageManager.GetText(129), false, true); }
                    else if (arenaPetReward.type == Pet.TYPE.human) { message.setMessage(languageManager.GetText(130), false, true); }
                    else if (arenaPetReward.type == Pet.TYPE.monster) { message.setMessage(languageManager.GetText(131), false, true); }
                    
                    storyTimer = 0f;
                    arenaPetStoryStep++;
                }
            }
            else if (arenaPetStoryStep == 16)
            {
                if (storyTimer > .5f)
                {
                    message.setMessage(languageManager.GetText(474), false, true);
                    storyTimer = 0f;
                    arenaPetStoryStep++;
                }
            }
            else if (arenaPetStoryStep == 17)
            {
                if (storyTimer > .5f)
                {
                    message.setMessage(languageManager.GetText(475), false, true);
                    storyTimer = 0f;
                    arenaPetStoryStep++;
                }
            }
            else if (arenaPetStoryStep == 18)
            {
                if (storyTimer > .5f)
                {
                    message.setMessage(languageManager.GetText(476), false, true);
                    storyTimer = 0f;
                    arenaPetStoryStep++;
                }
            }
            else if (arenaPetStoryStep == 19)
            {
                if (storyTimer > .5f)
                {
                    // Whichever pet is currently following is stopped before the swap in step 20.
                    // Only numbers 1 and 3 are handled here.
                    if (globalControll.followPetNumber == 1) { pet_1.followPlayer = false; }
                    if (globalControll.followPetNumber == 3) { pet_3.followPlayer = false; }

                    message.setMessage(languageManager.GetText(477), false, false);
                    
                    storyTimer = 0f;
                    arenaPetStoryStep++;
                }
            }

            else if (arenaPetStoryStep == 20)
            {
                if (storyTimer > .5f)
                {
                    // Step 20 makes the arena pet the follower (number 2) and stops every other
                    // pet. It releases the player, then saves progress as the pet_2_Done and
                    // arenaPetDone markers plus the pet's own save.
                    arenaPetReward.upgradeUIEnabled = true;
                    globalControll.followPetNumber = 2;
                    pet_1.followPlayer = false;
                    pet_2.followPlayer = false;
                    pedoPet.followPlayer = false;
                    arenaPetReward.followPlayer = true;
                    lockPlayer = false;
                    fastTravel.travelEnabled = true;

                    //Save
                    if (!File.Exists(persistentDataPath + "/pet_2_Done")) { File.Create(persistentDataPath + "/pet_2_Done").Dispose(); }
                    if (!File.Exists(persistentDataPath + "/arenaPetDone")) { File.Create(persistentDataPath + "/arenaPetDone").Dispose(); }
                    // The pet's own data is saved after both markers exist, so a restart right
                    // after this frame sees the pet as done.
                    arenaPetReward.SavePet();

                    // petScript_2 is pointed at the reward pet's Pet component so that other code
                    // reaching through globalControll finds the new pet.
                    if (globalControll) { globalControll.petScript_2 = arenaPetReward.gameObject.GetComponent<Pet>(); }
                    // followingPet is overwritten with the value 2 only if the file already
                    // exists. File.Create truncates it, and BinaryFormatter then writes the boxed
                    // int. The file is first created by the first pet's story at step 143.
                    if (File.Exists(persistentDataPath + "/followingPet"))
                    {
                        BinaryFormatter fuckFormatter = new BinaryFormatter();
                        FileStream fuckFile = File.Create(persistentDataPath + "/followingPet");
                        fuckFormatter.Serialize(fuckFile, 2);
                        fuckFile.Close();
                    }

                    arenaPetStoryStep++;
                }
            }

            //Go to blue arena
            else if (arenaPetStoryStep == 22)
            {
                // Step 22 keeps the arrow over the arena guy until he is clicked.
                if (!arenaPetArrow.activeSelf) { arenaPetArrow.SetActive(true); }


                // GetMouseButtonDown is true only on the frame the button goes down, so a held
                // button does not advance several steps.
                if (mouseOverArenaGuy && Input.GetMouseButtonDown(0))
                {
                    // Movement and fast travel are frozen for the replay conversation.
                    lockPlayer = true;
                    fastTravel.travelEnabled = false;
                    arenaPetStoryStep++;
                }
            }
            else if (arenaPetStoryStep == 23)
            {
                // The arrow is hidden each frame while waiting for the sound cue one second later.
                if (arenaPetArrow.activeSelf) { arenaPetArrow.SetActive(false); }

                if (storyTimer > 1f)
                {
                    AudioSource.PlayClipAtPoint(pssstClip, Camera.main.transform.position, 1f);
                    storyTimer = 0f;
                    arenaPetStoryStep++;
                }
            }
            else if (arenaPetStoryStep == 24)
            {
                // After half a second the music is swapped: the swamp-failed and main themes stop
                // and the arena guy theme starts. The player is also walked to the talk spot.
                if(storyTimer>.5f)
                {
                    //Blue intro skip
                    if (swampFailedTheme.activeSelf) { swampFailedTheme.SetActive(false); }
                    if (mainTheme.activeSelf) { mainTheme.SetActive(false); }
                    // The talk position is the same one used by the first meeting, so both
                    // conversations are held in one place.
                    playerMenu.mouseClickPos = arenaGuyTalkPos_2.position;
                    getSecondPet = true;
                    if (!arenaGuyTheme.activeSelf) { arenaGuyTheme.SetActive(true); }

                    storyTimer = 0f;
                    arenaPetStoryStep++;
                }
            }
            else if (arenaPetStoryStep == 25)
            {
                if (storyTimer > .5f)
                {
                    // After the greeting, the machine jumps back to 11. Every replay repeats the
                    // cookie feeding, the jump and a fresh skill roll.
                    message.setMessage(languageManager.GetText(515), false, false);
                    storyTimer = 0f;
                    arenaPetStoryStep = 11;
                }
            }
        }

        //do we see bank guy?
        if (handleMenus.bankGuyEnabled)
        {
            // The bank intro only runs while bankGuy is false. Once bankGuy is set, the branch at
            // the bottom keeps the bank shop's panels switched on every frame instead.
            if (!bankGuy)
            {
                // The intro cannot start before the main story is past step 28, when the character
                // menu tutorial is over.
                if (storyStep > 28f)
                {
                    // The intro needs at least one diamond. With none, bankGuyEnabled is turned
                    // off and the block stays idle until another step enables it again (step 71
                    // does).
                    if (globalControll.diamonds > 0)
                    {
                        //bank guy intro
                        if (bankGuyIntro == 0f && storyTimer > 7f)
                        {

                            // The first cue fires after 7 message-free seconds while bankGuyIntro
                            // is 0. It shows the line, raises the arrow and points the guide arrow
                            // at the bank guy. It also disables the character button so that menu
                            // cannot interrupt.
                            message.setMessage(languageManager.GetText(381), false, false);
                            if (!bankGuyArrow.activeSelf) { bankGuyArrow.SetActive(true); }
                            characterWindow.charButtonActive = false;
                            arrow.SetTarget(bankGuyTrans.position);
                            // 0.1 is a waiting state meaning "cue shown, waiting for a click on
                            // the bank". It is compared with the same literal, so the float test
                            // matches.
                            bankGuyIntro = .1f;
                            storyTimer = 0f;

                        }


                        //activate bank guy timer after shop opened
                        if (mouseOverBank && bankGuyIntro == .1f && Input.GetMouseButtonDown(0))
                        {
                            // Clicking the bank starts the conversation. Quest text is cleared and
                            // travel is frozen. Every shop sub-panel and arrow is hidden so that
                            // the steps below can reveal them one at a time.
                            MainQuestText.text = string.Empty;
                            MainQuestReqText.text = string.Empty;
                            fastTravel.travelEnabled = false;
                            if (exchangeArrow.activeSelf) { exchangeArrow.SetActive(false); }
                            if (exchangeButtonsArrow.activeSelf) { exchangeButtonsArrow.SetActive(false); }
                            if (shopExit.activeSelf) { shopExit.SetActive(false); }
                            if (exchangeButtonsArrow_2.activeSelf) { exchangeButtonsArrow_2.SetActive(false); }
                            if (IAPArrow.activeSelf) { IAPArrow.SetActive(false); }
                            if (firstBuyArrow.activeSelf) { firstBuyArrow.SetActive(false); }
                            if (IAPGo.activeSelf) { IAPGo.SetActive(false); }
                            if (firstBuyGo.activeSelf) { firstBuyGo.SetActive(false); }
                            if (exchangeGo.activeSelf) { exchangeGo.SetActive(false); }
                            lockPlayer = true;
                            // From 1 the intro counts up by whole numbers. Adding 1 to a small
                            // whole float is exact, so the == tests that follow match.
                            bankGuyIntro = 1f;
                        }

                        if (!message.show)
                        {
                        }

                        // Steps 1–3 are three lines one second apart, each followed by the bank
                        // arrow reappearing at step 4.
                        if (bankGuyIntro == 1f)
                        {
                            if (storyTimer > 1f)
                            {
                                if (bankGuyArrow.activeSelf) { bankGuyArrow.SetActive(false); }
                                message.setMessage(languageManager.GetText(145), false, true);
                                storyTimer = 0f;
                                bankGuyIntro++;
                            }
                        }

                        else if (bankGuyIntro == 2f)
                        {
                            if (storyTimer > 1f)
                            {
                                message.setMessage(languageManager.GetText(146), false, true);
                                storyTimer = 0f;
                                bankGuyIntro++;
                            }
                        }

                        else if (bankGuyIntro == 3f)
                        {
                            if (storyTimer > 1f)
                            {
                                message.setMessage(languageManager.GetText(147), false, true);
                                storyTimer = 0f;
                                bankGuyIntro++;
                            }
                        }

                        else if (bankGuyIntro == 4f)
                        {
                            if (storyTimer > 1f)
                            {
                                if (!bankGuyArrow.activeSelf)
                                {
                                    bankGuyArrow.SetActive(true);
                                }

                                message.setMessage(languageManager.GetText(148), false, false);
                                storyTimer = 0f;
                                bankGuyIntro++;
                                // bankEnabled lets the shop menu open. Step 5 then waits for the
                                // player to open it rather than on a timer.
                                handleMenus.bankEnabled = true;
                            }
                        }

                        else if (bankGuyIntro == 5f)
                        {
                            // The step advances as soon as the active menu is the shop, whatever
                            // took the player there.
                            if (handleMenus.activeMenu == HandleMenus.ACTIVEMENU.shop)
                            {
                                if (bankGuyArrow.activeSelf) { bankGuyArrow.SetActive(false); }

                                bankGuyIntro++;
                                storyTimer = 0f;
                            }
                        }

                        else if (bankGuyIntro == 6f)
                        {
                            if (storyTimer > 1f)
                            {
                                message.setMessage(languageManager.GetText(149), false, false);
                                storyTimer = 0f;
                                bankGuyIntro++;
                            }
                        }

                        else if (bankGuyIntro == 7f)
                        {
                            // The exchange panel appears at 1 second, and the explaining line
                            // follows half a second later at 1.5.
                            if (storyTimer > 1f && !exchangeGo.activeSelf) { exchangeGo.SetActive(true); }
                            if (storyTimer > 1.5f)
                            {
                                message.setMessage(languageManager.GetText(150), false, false);
                                storyTimer = 0f;
                                bankGuyIntro++;

                            }
                        }

                        else if (bankGuyIntro == 8f)
                        {
                            if (storyTimer > 1f)
                            {
                                // Both exchange button arrows appear at 1 second. The line comes
                                // at 1.5, and the arrows are hidden again by the next step.
                                if (!exchangeButtonsArrow.activeSelf) { exchangeButtonsArrow.SetActive(true); }
                                if (!exchangeButtonsArrow_2.activeSelf) { exchangeButtonsArrow_2.SetActive(true); }
                            }

                            if (storyTimer > 1.5f)
                            {
                                message.setMessage(languageManager.GetText(151), false, false);
                                storyTimer = 0f;
                                bankGuyIntro++;

                            }
                        }

                        else if (bankGuyIntro == 9f)
                        {
                            if (storyTimer > 1f)
                            {
                                // The button arrows are swapped for the single exchange arrow
                                // before the next line.
                                if (exchangeButtonsArrow.activeSelf) { exchangeButtonsArrow.SetActive(false); }
                                if (exchangeButtonsArrow_2.activeSelf) { exchangeButtonsArrow_2.SetActive(false); }
                                if (!exchangeArrow.activeSelf) { exchangeArrow.SetActive(true); }
                            }


                            if (storyTimer > 1.5f)
                            {
                                message.setMessage(languageManager.GetText(152), false, false);
                                storyTimer = 0f;
                                bankGuyIntro++;

                            }
                        }

                        else if (bankGuyIntro == 10f)
                        {
                            if (storyTimer > 1f)
                            {
                                // The exchange arrow is hidden only if the object still exists,
                                // which Unity's bool conversion checks.
                                if (exchangeArrow)
                                {
                                    exchangeArrow.SetActive(false);
                                }
                            }

                            if (storyTimer > 1.5f)
                            {
                                // Between 1.5 and 2 seconds the purchase panel and its arrow are
                                // activated on every frame. At 2 seconds the next line plays and
                                // the step advances.
                                IAPGo.SetActive(true);
                                IAPArrow.SetActive(true);
                            }

                            if (storyTimer > 2f)
                            {
                                message.setMessage(languageManager.GetText(153), false, false);
                                storyTimer = 0f;
                                bankGuyIntro++;
                            }
                        }

                        else if (bankGuyIntro == 11f)
                        {
                            // The purchase arrow is hidden after 1 second, while the panel itself
                            // stays up.
                            if (storyTimer > 1f) { IAPArrow.SetActive(false); }

                            if (storyTimer > 1.5f)
                            {
                                message.setMessage(languageManager.GetText(154), false, false);
                                storyTimer = 0f;
                                bankGuyIntro++;
                            }
                        }

                        else if (bankGuyIntro == 12f)
                        {
                            if (storyTimer > 1f)
                            {
                                // The first-buy panel and its arrow come up together. Only the
                                // arrow is removed again at the next step.
                                firstBuyGo.SetActive(true);
                                firstBuyArrow.SetActive(true);
                            }

                            if (storyTimer > 1.5f)
                            {
                                message.setMessage(languageManager.GetText(155), false, false);
                                storyTimer = 0f;
                                bankGuyIntro++;
                            }
                        }

                        else if (bankGuyIntro == 13f)
                        {
                            if (storyTimer > 1f)
                            {
                                firstBuyArrow.SetActive(false);
                            }

                            if (storyTimer > 1.5f)
                            {
                                // Step 13 ends the bank tour. It shows the closing line and the
                                // shop exit, releases the player and enables the bank and fast
                                // travel. It also reveals the bank's fast-travel entry with its
                                // particles and writes the BankGuy marker. bankGuyIntro then
                                // becomes 14, which no branch here handles, so the block idles.
                                message.setMessage(languageManager.GetText(156), false, false);
                                shopExit.SetActive(true);
                                lockPlayer = false;
                                storyTimer = 0f;
                                bankGuyIntro++;
                                handleMenus.bankEnabled = true;
                                fastTravel.travelEnabled = true;
                                fastTravel.bankGo.SetActive(true);
                                // emission is a module handle. Setting enabled on the local copy
                                // em still changes the particle system itself, as the same idiom
                                // does elsewhere in this method.
                                ParticleSystem ps = fastTravel.bankGo.GetComponentInChildren<ParticleSystem>();
                                var em = ps.emission;
                                em.enabled = true;
                                characterWindow.charButtonActive = true;

                                // The marker is only created if absent, so replaying this step
                                // does not recreate it.
                                if (!File.Exists(persistentDataPath + "/BankGuy")) { File.Create(persistentDataPath + "/BankGuy").Dispose(); }
                            }
                        }
                    }
                    else
                    {
                        // Without diamonds the whole bank block is switched off instead of waiting
                        // here every frame.
                        handleMenus.bankGuyEnabled = false;
                    }
                }
            }
            else
            {
                // With bankGuy set, the exchange and purchase panels, the shop exit and the bank
                // itself are forced on every frame while bankGuyEnabled is true.
                exchangeGo.SetActive(true);
                IAPGo.SetActive(true);
                shopExit.SetActive(true);
                handleMenus.bankEnabled = true;
            }
        }

            //dungeon type intro
            if (!File.Exists(persistentDataPath + "/dungeonTypeIntro"))
        {
            // Because && binds tighter than ||, this reads as petDone together with either
            // pet_2_Done or pet_3_Done. The intro therefore starts once the first pet and any
            // second pet are finished.
            if ((File.Exists(persistentDataPath + "/petDone") && File.Exists(persistentDataPath + "/pet_2_Done")) || (File.Exists(persistentDataPath + "/petDone")) && File.Exists(persistentDataPath + "/pet_3_Done")) 
            {
                // Step 0 waits for the dungeons menu to be open, then zeroes the timer so the
                // arrow appears half a second after opening.
                if(dungeonTypeIntroStoryStep==0)
                {
                    if(handleMenus.activeMenu == HandleMenus.ACTIVEMENU.dungeons)
                    {
                        storyTimer = 0f;
                        dungeonTypeIntroStoryStep++;
                    }
                }
                else if(dungeonTypeIntroStoryStep ==1)
                {
                    if(storyTimer>.5f)
                    {
                        // The arrow over the dungeon type choice stays up across both lines and is
                        // removed at step 4.
                        dungeonTypeArrow.SetActive(true);
                        storyTimer = 0f;
                        dungeonTypeIntroStoryStep++;
                    }
                }
                else if (dungeonTypeIntroStoryStep == 2)
                {
                    if (storyTimer > .5f)
                    {
                        // The two lines are half a second apart once each is dismissed.
                        message.setMessage(languageManager.GetText(480), false, true);
                        storyTimer = 0f;
                        dungeonTypeIntroStoryStep++;
                    }
                }
                else if (dungeonTypeIntroStoryStep == 3)
                {
                    if (storyTimer > .5f)
                    {
                        message.setMessage(languageManager.GetText(481), false, false);
                        storyTimer = 0f;
                        dungeonTypeIntroStoryStep++;
                    }
                }
                else if (dungeonTypeIntroStoryStep == 4)
                {
                    if (storyTimer > .5f)
                    {
                        // Hiding the arrow is its own step, so it disappears half a second after
                        // the last line is closed.
                        dungeonTypeArrow.SetActive(false);
                        storyTimer = 0f;
                        dungeonTypeIntroStoryStep++;
                    }
                }
                else if (dungeonTypeIntroStoryStep == 5)
                {
                   // Writing the marker ends the block for good. From the next frame the outer
                   // file check fails, and dungeonTypeIntroStoryStep is left at 5.
                   File.Create(persistentDataPath + "/dungeonTypeIntro").Dispose();
                }
            }
        }

        // The first sign-in intro runs only until the signInGuy marker exists. After that, the
        // returning-visit branch below handles every click on him.
        if (!File.Exists(persistentDataPath + "/signInGuy"))
        {

            // The intro starts only from the idle state 0. Clicks while it is running are ignored.
            if (mouseOverSignInGuy && signInGuyIntro == 0f && Input.GetMouseButtonDown(0))
            {
                fastTravel.travelEnabled = false;
                lockPlayer = true;
                characterWindow.charButtonActive = false;
                // Travel, movement and the character button are all frozen for the length of the
                // intro.
                signInGuyIntro = 1f;
            }

            if (!message.show)
            {
            }

            if (signInGuyIntro == 1f)
            {
                if (storyTimer > 1f)
                {
                    // Three lines follow one second apart, then the reward spin begins.
                    message.setMessage(languageManager.GetText(157), false, true);
                    storyTimer = 0f;
                    signInGuyIntro++;
                }
            }

            else if (signInGuyIntro == 2f)
            {
                if (storyTimer > 1f)
                {
                    message.setMessage(languageManager.GetText(158), false, true);
                    storyTimer = 0f;
                    signInGuyIntro++;
                }
            }

            else if (signInGuyIntro == 3f)
            {
                if (storyTimer > 1f)
                {
                    message.setMessage(languageManager.GetText(159), false, false);
                    storyTimer = 0f;
                    signInGuyIntro++;
                }
            }

            else if (signInGuyIntro == 4f)
            {
                // After 0.3 seconds the sign-in guy starts spinning.
                if (storyTimer > .3f)
                {
                    signInGuy.spinn = true;
                    storyTimer = 0f;
                    signInGuyIntro++;
                }
            }
            else if (signInGuyIntro == 5f)
            {
                // spinn is on for just over the first second of this step, and the step lasts 8
                // seconds before the reward line.
                if (storyTimer > 1f) { signInGuy.spinn = false; }
                if (storyTimer > 8f)
                {
                    signInGuyIntro++;
                    storyTimer = 0f;
                }
            }

            else if (signInGuyIntro == 6f)
            {
                // Step 6 has no delay, so the reward line shows in the first frame of the step.
                message.setMessage(languageManager.GetText(160), false, false);
                storyTimer = 0f;
                signInGuyIntro++;
            }

            else if (signInGuyIntro == 7f)
            {
                if (storyTimer > .3f)
                {
                    // The first visit always pays a fixed 50 gold, independent of player level.
                    // isGold, value and sendReward hand the kind, the amount and the trigger to
                    // the sign-in guy.
                    signInGuy.isGold = true;
                    if (globalControll)
                    {
                        // The gold is only added when globalControll is present, but the displayed
                        // value is set either way.
                        globalControll.playerGold += 50;
                    }
                    signInGuy.value = 50;
                    signInGuy.sendReward = true;
                    storyTimer = 0f;
                    signInGuyIntro++;
                }
            }
            else if (signInGuyIntro == 8f)
            {
                if (storyTimer > 1f)
                {
                    message.setMessage(languageManager.GetText(161), false, true);
                    storyTimer = 0f;
                    signInGuyIntro++;
                }
            }
            else if (signInGuyIntro == 9f)
            {
                if (storyTimer > 1f)
                {
                    message.setMessage(languageManager.GetText(162), false, false);
                    storyTimer = 0f;
                    // The signInGuy marker is created in the same frame that the intro resets to
                    // 0. From the next frame the first-time block is skipped and returning visits
                    // take over.
                    if (!File.Exists(persistentDataPath + "/signInGuy")) { File.Create(persistentDataPath + "/signInGuy").Dispose(); }
                    signInGuyIntro = 0f;
                    lockPlayer = false;
                    characterWindow.charButtonActive = true;
                    // The first reward saves the day counter, reward date and login date, and
                    // reloads the reward date after saving it. The same-day branch below repeats
                    // this sequence.
                    updateTimes.SaveDayCounter();
                    updateTimes.SaveRewardDate();
                    updateTimes.LoadRewardDate();
                    updateTimes.SaveLoginDate();

                    //Pedo go
                    fastTravel.travelEnabled = true;
                    // The sign-in guy's fast-travel entry is revealed with its particle emission
                    // switched on, the same pattern used for the other locations.
                    fastTravel.pedoGo.SetActive(true);
                    ParticleSystem ps = fastTravel.pedoGo.GetComponentInChildren<ParticleSystem>();
                    var em = ps.emission;
                    em.enabled = true;
                }
            }
        }
        else if (File.Exists(persistentDataPath + "/signInGuy"))
        {
            // After the first intro, the fast-travel entry is kept active on every frame.
            fastTravel.pedoGo.SetActive(true);
            //pedo pet in
            if (File.Exists(persistentDataPath + "/pedoPetPart_1") && !File.Exists(persistentDataPath + "/Pedo_Pet_Done") && signInGuyIntro == 0f)
            {
                // While the pet's first part is done but the pet is not finished and no
                // conversation is running, pedoPetGO is shown. The arrow is raised only when a
                // cookie is available.
                if (globalControll.cookies > 0 && !pedoPetArrow.activeSelf) { pedoPetArrow.SetActive(true); }
                pedoPetGO.SetActive(true);
            }

            if (!message.show)
            {
            }

            // Routes a click on the sign-in guy while no message is showing. With the pet's first
            // part done, the pet not finished and a cookie in hand, an idle click jumps to 14.
            // Every other idle click goes to 3, the daily reward path below.
            if (mouseOverSignInGuy && Input.GetMouseButtonDown(0) && !message.show)
            {
                if (File.Exists(persistentDataPath + "/pedoPetPart_1"))
                {
                    if (!File.Exists(persistentDataPath + "/Pedo_Pet_Done"))
                    {
                        if (globalControll.cookies > 0)
                        {
                            if (signInGuyIntro == 0f)
                            {
                                if (pedoPetArrow.activeSelf) { pedoPetArrow.SetActive(false); }
                                // The arrow is hidden as the cookie path starts.
                                signInGuyIntro = 14f;
                            }
                        }
                        else
                        {
                            if (signInGuyIntro == 0f)
                            {
                                // Without a cookie the visit falls through to the daily reward
                                // conversation.
                                signInGuyIntro = 3f;
                            }
                        }
                    }
                    else
                    {
                        if (signInGuyIntro == 0f)
                        {
                            signInGuyIntro = 3f;
                        }
                    }
                }
                else if (!File.Exists(persistentDataPath + "/pedoPetPart_1") && signInGuyIntro == 0f)
                {
                    // Before the pet's first part exists, any idle click starts the daily reward
                    // conversation.
                    signInGuyIntro = 3f;
                }
            }

            //update quest days
            if (updateTimes.rewardDate == System.DateTime.Now.Date)
            {
                // On a day whose reward was already given, step 3 only shows the "already
                // collected" line and re-saves the dates. The state returns to 0 without paying
                // anything.
                if (signInGuyIntro == 3f)
                {
                    if (storyTimer > 1f)
                    {
                        message.setMessage(languageManager.GetText(163), false, false);
                        updateTimes.SaveDayCounter();
                        updateTimes.SaveRewardDate();
                        updateTimes.LoadRewardDate();
                        updateTimes.SaveLoginDate();
                        storyTimer = 0f;
                        signInGuyIntro = 0f;
                    }
                }

                // PedoPet is called on every frame of this branch until the Pedo_Pet_Done marker
                // exists.
                if (!File.Exists(persistentDataPath + "/Pedo_Pet_Done")) { PedoPet(); }
            }
            else if (updateTimes.nextDay)
            {
                //update quest days
                if (signInGuyIntro == 3f)
                {
                    // On the next day, step 3 locks travel, movement and the character button on
                    // every frame until the one-second wait ends.
                    fastTravel.travelEnabled = false;
                    lockPlayer = true;
                    characterWindow.charButtonActive = false;

                    if (storyTimer > 1f)
                    {
                        updateTimes.SaveDayCounter();
                        updateTimes.SaveRewardDate();
                        updateTimes.SaveLoginDate();
                        // The day count from updateTimes is placed between a fixed opening and
                        // text 164. For example, a count of 3 gives the opening, then 3, a space
                        // and the text.
                        message.setMessage("\"Oh, " + updateTimes.daysCounter + " " + languageManager.GetText(164), false, true);
                        storyTimer = 0f;
                        // 3.1 is assigned as a literal and compared as one, so it sits between 3
                        // and 4 without colliding with the ++ steps.
                        signInGuyIntro = 3.1f;
                    }
                }


                else if (signInGuyIntro == 3.1f)
                {
                    if (storyTimer > 1f)
                    {
                        message.setMessage(languageManager.GetText(165), false, false);
                        storyTimer = 0f;
                        signInGuyIntro = 4f;
                    }
                }

                else if (signInGuyIntro == 4f)
                {
                    if (storyTimer > .3f)
                    {
                        // From here the spin and reward steps mirror the first visit, but the
                        // payout comes from the reward table.
                        signInGuy.spinn = true;
                        storyTimer = 0f;
                        signInGuyIntro++;
                    }
                }
                else if (signInGuyIntro == 5f)
                {
                    if (storyTimer > 1f) { signInGuy.spinn = false; }
                    // On the next-day path the spin step lasts 8 seconds.
                    if (storyTimer > 8f)
                    {
                        signInGuyIntro++;
                        storyTimer = 0f;
                    }
                }

                else if (signInGuyIntro == 6f)
                {
                    // Half a second after the spin, the reward announcement line is shown.
                    if (storyTimer > .5f)
                    {
                        message.setMessage(languageManager.GetText(166), false, false);
                        storyTimer = 0f;
                        signInGuyIntro++;
                    }
                }

                else if (signInGuyIntro == 7f)
                {
                    if (storyTimer > .3f)
                    {
                        // When getPedoPet was set at the top of the frame, the daily reward is
                        // replaced by the pet intro at step 10. No gold or gems are paid on that
                        // visit.
                        if (!getPedoPet)
                        {
                            // The reward is looked up by the day count, so signInGuyReward must
                            // have an entry at every index daysCounter can reach. The amount is
                            // scaled by player level: an entry of 20 at level 3 pays 60.
                            if (signInGuyReward[updateTimes.daysCounter].type == SignInGuyReward.TYPE.gold)
                            {

                                signInGuy.isGold = true;
                                if (globalControll)
                                {
                                    // The same scaled amount is added to both the spendable gold
                                    // and the lifetime gold counter.
                                    globalControll.playerGold += signInGuyReward[updateTimes.daysCounter].amount * globalControll.playerLevel;
                                    globalControll.allGoldCollectedConuter += signInGuyReward[updateTimes.daysCounter].amount * globalControll.playerLevel;
                                }
                            }
                            else
                            {
                                // Any type other than gold pays diamonds and adds to the lifetime
                                // gem counter, with the same level scaling.
                                signInGuy.isGold = false;
                                globalControll.diamonds += signInGuyReward[updateTimes.daysCounter].amount * globalControll.playerLevel;
                                globalControll.allGemsCollectedConuter += signInGuyReward[updateTimes.daysCounter].amount * globalControll.playerLevel;
                            }
                            // The value shown by the sign-in guy is the same product, computed
                            // again from the table.
                            signInGuy.value = signInGuyReward[updateTimes.daysCounter].amount * globalControll.playerLevel;


                            signInGuy.sendReward = true;
                            storyTimer = 0f;
                            signInGuyIntro++;
                        }
                        else
                        {
                            // The pet intro writes pedoPetInit once, shows the pet object and
                            // jumps to 10.
                            if(!File.Exists(persistentDataPath + "/pedoPetInit")) { File.Create(persistentDataPath + "/pedoPetInit").Dispose(); }
                            pedoPetGO.SetActive(true);
                            storyTimer = 0f;
                            signInGuyIntro = 10f;
                        }
                    }
                }
                else if (signInGuyIntro == 8f)
                {
                    // Two seconds after the payout, the amount is spoken with the currency word:
                    // text 168 for gold, 169 otherwise.
                    if (storyTimer > 2f)
                    {
                        if (signInGuyReward[updateTimes.daysCounter].type == SignInGuyReward.TYPE.gold)
                        {
                            message.setMessage(languageManager.GetText(167) + " " + signInGuyReward[updateTimes.daysCounter].amount*globalControll.playerLevel + " " + languageManager.GetText(168), false, true);
                        }
                        else
                        {
                            message.setMessage(languageManager.GetText(167) + " " + signInGuyReward[updateTimes.daysCounter].amount * globalControll.playerLevel + " " + languageManager.GetText(169), false, true);
                        }
                        storyTimer = 0f;
                        signInGuyIntro++;
                    }
                }

                else if (signInGuyIntro == 9f)
                {
                    if (storyTimer > .5f)
                    {
                        // Step 9 ends the visit: it reloads the reward date, returns to idle and
                        // releases the player.
                        message.setMessage(languageManager.GetText(170), false, false);
                        updateTimes.LoadRewardDate();
                        storyTimer = 0f;
                        signInGuyIntro = 0f;
                        characterWindow.charButtonActive = true;
                        lockPlayer = false;
                        fastTravel.travelEnabled = true;
                    }
                }

                else if (signInGuyIntro == 10f)
                {
                    if (storyTimer > 2.5f)
                    {
                        // Steps 10–13 are the pet intro that replaces the payout once getPedoPet
                        // is set.
                        message.setMessage(languageManager.GetText(482), false, true);
                        storyTimer = 0f;
                        signInGuyIntro++;
                    }
                }
                else if (signInGuyIntro == 11f)
                {
                    if (storyTimer > .5f)
                    {
                        message.setMessage(languageManager.GetText(483), false, false);
                        storyTimer = 0f;
                        signInGuyIntro++;
                    }
                }
                else if (signInGuyIntro == 12f)
                {
                    if (storyTimer > .5f)
                    {
                        // The pet is saved and its first-part marker written before the cookie
                        // check. The marker then makes later clicks take the cookie route.
                        pedoPet.SavePet();
                        if (!File.Exists(persistentDataPath + "/pedoPetPart_1")) { File.Create(persistentDataPath + "/pedoPetPart_1").Dispose(); }

                        // With a cookie the conversation continues at 14. Otherwise a line
                        // explains the need and the visit ends at 13.
                        if (globalControll.cookies > 0)
                        {
                            storyTimer = 0f;
                            signInGuyIntro = 14f;
                        }
                        else
                        {
                            message.setMessage(languageManager.GetText(484), false, true);
                            storyTimer = 0f;
                            signInGuyIntro = 13f;
                        }
                    }
                }
                else if (signInGuyIntro == 13f && storyTimer > .5f)
                {
                    // Step 13 closes the pet intro: it shows the last line, releases the player
                    // and returns to idle.
                    message.setMessage(languageManager.GetText(485), false, false);
                    lockPlayer = false;
                    characterWindow.charButtonActive = true;
                    fastTravel.travelEnabled = true;
                    signInGuyIntro = 0f;
                    storyTimer = 0f;
                }

                //pedo pet intro
                if (!File.Exists(persistentDataPath + "/Pedo_Pet_Done")) { PedoPet(); }
            }
            else
            {
                //update quest days
                if (signInGuyIntro == 3f)
                {
                    // A visit after a gap of more than one day starts a new streak. Step 3 freezes
                    // the player every frame until the one-second wait ends.
                    fastTravel.travelEnabled = false;
                    characterWindow.charButtonActive = false;
                    lockPlayer = true;
                    if (storyTimer > 1f)
                    {
                        // The day counter is set to 0 before saving, so the reward read at step 7
                        // comes from the table's first entry, as left by the save calls.
                        updateTimes.daysCounter = 0;
                        updateTimes.SaveDayCounter();
                        updateTimes.SaveRewardDate();
                        updateTimes.SaveLoginDate();
                        // Text 171 announces the reset. The path then joins the same spin and
                        // payout steps as a next-day visit.
                        message.setMessage(languageManager.GetText(171), false, true);
                        storyTimer = 0f;
                        signInGuyIntro = 3.1f;
                    }
                }

                else if (signInGuyIntro == 3.1f)
                {
                    if (storyTimer > 1f)
                    {
                        message.setMessage(languageManager.GetText(165), false, false);
                        storyTimer = 0f;
                        signInGuyIntro = 4f;
                        
                    }
                }
                else if (signInGuyIntro == 4f)
                {
                    if (storyTimer > .3f)
                    {
                        signInGuy.spinn = true;
                        storyTimer = 0f;
                        signInGuyIntro++;
                    }
                }
                else if (signInGuyIntro == 5f)
                {
                    if (storyTimer > 1f) { signInGuy.spinn = false; }
                    // On this path the spin step lasts 7 seconds instead of 8.
                    if (storyTimer > 7f)
                    {
                        signInGuyIntro++;
                        storyTimer = 0f;
                    }
                }

                else if (signInGuyIntro == 6f)
                {
                    // Like the first visit, step 6 here shows its line in the step's first frame.
                    message.setMessage(languageManager.GetText(166), false, false);
                    storyTimer = 0f;
                    signInGuyIntro++;
                }

                else if (signInGuyIntro == 7f)
                {
                    if (storyTimer > .3f)
                    {
                        // The payout uses the reset day counter and the player level. Both gold
                        // and gems are guarded by globalControll on this path.
                        if (signInGuyReward[updateTimes.daysCounter].type == SignInGuyReward.TYPE.gold)
                        {
                            signInGuy.isGold = true;
                            if (globalControll)
                            {
                                globalControll.playerGold += signInGuyReward[updateTimes.daysCounter].amount * globalControll.playerLevel;
                                globalControll.allGoldCollectedConuter += signInGuyReward[updateTimes.daysCounter].amount * globalControll.playerLevel;
                            }
                        }
                        else
                        {
                            signInGuy.isGold = false;
                            if (globalControll)
                            {
                                globalControll.diamonds += signInGuyReward[updateTimes.daysCounter].amount * globalControll.playerLevel;
                                globalControll.allGemsCollectedConuter += signInGuyReward[updateTimes.daysCounter].amount * globalControll.playerLevel;
                            }
                        }
                        
                        // value is computed from globalControll outside the guard, so
                        // globalControll must exist when this runs.
                        signInGuy.value = signInGuyReward[updateTimes.daysCounter].amount * globalControll.playerLevel;
                        signInGuy.sendReward = true;
                        storyTimer = 0f;
                        signInGuyIntro++;
                    }
                }
                else if (signInGuyIntro == 8f)
                {
                    if (storyTimer > 2f)
                    {
                        if (signInGuyReward[updateTimes.daysCounter].type == SignInGuyReward.TYPE.gold)
                        {
                            message.setMessage(languageManager.GetText(167) + " " + signInGuyReward[updateTimes.daysCounter].amount * globalControll.playerLevel + " " + languageManager.GetText(168), false, true);
                        }
                        else
                        {
                            message.setMessage(languageManager.GetText(167) + " " + signInGuyReward[updateTimes.daysCounter].amount * globalControll.playerLevel + " " + languageManager.GetText(169), false, true);
                        }

                        storyTimer = 0f;
                        signInGuyIntro++;
                    }
                }

                else if (signInGuyIntro == 9f)
                {
                    if (storyTimer > 1f)
                    {
                        // One second after the amount line, the visit closes and controls are
                        // restored, as on the next-day path.
                        message.setMessage(languageManager.GetText(170), false, false);
                        updateTimes.LoadRewardDate();
                        storyTimer = 0f;
                        signInGuyIntro = 0f;
                        characterWindow.charButtonActive = true;
                        lockPlayer = false;
                        fastTravel.travelEnabled = true;
                    }
                }

                // As in the other two visit paths, PedoPet runs every frame until its done marker
                // exists.
                if (!File.Exists(persistentDataPath + "/Pedo_Pet_Done")) { PedoPet(); }
            }
        }

        //Smith intro
        if (!smithActive)
        {
            // The smith's one-time intro. Step 0 waits for a click, steps 1–3 talk, and step 4
            // repeats a reminder. It only runs while smithActive is false.
            if (smithStoryStep == 1)
            {
                if (!message.show)
                {
                }
                if (storyTimer > 1f)
                {
                    message.setMessage(languageManager.GetText(172), false, true);
                    storyTimer = 0f;
                    smithStoryStep++;
                }
            }
            else if (smithStoryStep == 0)
            {
                if (mouseOverSmith && !message.show && Input.GetMouseButtonDown(0))
                {
                    lockPlayer = true;
                    message.setMessage(languageManager.GetText(173), false, true);
                    storyTimer = 0f;
                    smithStoryStep++;
                }
            }
            else if (smithStoryStep == 2)
            {
                if (!message.show)
                {
                }
                if (storyTimer > 1f)
                {
                    message.setMessage(languageManager.GetText(174), false, true);
                    storyTimer = 0f;
                    smithStoryStep++;
                }
            }
            else if (smithStoryStep == 3)
            {
                if (!message.show)
                {
                }
                if (storyTimer > 1f)
                {
                    message.setMessage(languageManager.GetText(175), false, false);
                    storyTimer = 0f;
                    smithStoryStep++;
                    // The intro's marker is written on its last line, so the intro does not repeat
                    // after a restart.
                    if (!File.Exists(persistentDataPath + "/smith_intro_done")) { File.Create(persistentDataPath + "/smith_intro_done").Dispose(); }
                    lockPlayer = false;
                }
            }
            else if (smithStoryStep == 4)
            {
                // After the intro, clicks give the reminder line only until the main story reaches
                // step 54.
                if(storyStep< 54f)
                {
                    if (!message.show && mouseOverSmith && Input.GetMouseButtonDown(0))
                    {
                        message.setMessage(languageManager.GetText(176), false, false);
                    }
                }
            }
        }

        //Guard mouse over
        if (mouseOverGuard && storyStep < 68f)
        {
            // Before step 68 a guard click picks one of three lines. It only responds when no
            // message is open, the fader is fully transparent and no menu is active.
            if (!message.show && fader.faderColor.a == 0f && handleMenus.activeMenu == HandleMenus.ACTIVEMENU.none)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    // Random.Range with int arguments excludes the upper bound, so the choice is
                    // 0, 1 or 2, each mapped to one text.
                    int guardCoice = UnityEngine.Random.Range(0, 3);
                    if (guardCoice == 0)
                    {
                        message.setMessage(languageManager.GetText(177), false, false);
                    }
                    else if (guardCoice == 1)
                    {
                        message.setMessage(languageManager.GetText(178), false, false);
                    }
                    else if (guardCoice == 2)
                    {
                        message.setMessage(languageManager.GetText(179), false, false);
                    }
                }
            }
        }
        else if (mouseOverGuard && storyStep > 70f && storyStep < 200f && !mouseOverArenaGuy && !mouseOverBank && !mouseOverFather && !mouseOverOldMan && !mouseOverPriest && !mouseOverShop && !mouseOverSignInGuy && !mouseOverSmith && !message.show && handleMenus.activeMenu == HandleMenus.ACTIVEMENU.none)
        {
            if (Input.GetMouseButtonDown(0))
            {
                // Between steps 70 and 200 the guard has four lines (0–3). Clicks are ignored
                // while the cursor is also over any other character, so overlapping colliders do
                // not fire two conversations at once. Steps 68 to 70 fall into neither branch.
                int guardCoice = UnityEngine.Random.Range(0, 4);
                if (guardCoice == 0)
                {
                    message.setMessage(languageManager.GetText(180), false, false);
                }
                else if (guardCoice == 1)
                {
                    message.setMessage(languageManager.GetText(181), false, false);
                }
                else if (guardCoice == 2)
                {
                    message.setMessage(languageManager.GetText(182), false, false);
                }
                else if (guardCoice == 3)
                {
                    message.setMessage(languageManager.GetText(183), false, false);

                }
            }
        }

        // The add-food button is hidden before step 31.1 and shown after it. At exactly 31.1
        // neither branch applies, so that step's own code decides when the button appears.
        if (storyStep < 31.1f)
        {
            addFoodButton.SetActive(false);
        }
        else if (storyStep>31.1f)
        {
            addFoodButton.SetActive(true);
        }

        // While rune is false, the main story machine runs. While rune is true, the rune cutscene
        // runs instead. storyStep is a float so that sub-steps such as 4.1 or 109.51 can sit
        // between whole steps. Every test is an exact ==, so a sub-step must be reached by
        // assigning the very literal its branch compares against.
        if (!rune)
        {
            // Step 0 keeps the player locked from the first frame, then shows the elder's first
            // line after 7 message-free seconds.
            if (storyStep == 0f)
            {
                lockPlayer = true;
                if (!message.show)
                {
                }
                if (storyTimer > 7f)
                {
                    elderArrow.SetActive(true);
                    if (languageManager) { message.setMessage(languageManager.GetText(1), false, true); }
                    storyTimer = 0f;
                    storyStep++;
                }
            }
            else if (storyStep == 1f)
            {
                if (!message.show)
                {
                }
                if (storyTimer > 1f)
                {
                    if (languageManager) { message.setMessage(languageManager.GetText(2), false, true); }
                    storyTimer = 0f;
                    storyStep++;
                }
            }
            else if (storyStep == 2f)
            {
                if (!message.show)
                {
                }
                if (storyTimer > 1f)
                {
                    // Step 2 ends the opening: the player is released and the guide arrow is
                    // pointed at the old man.
                    if (languageManager) { message.setMessage(languageManager.GetText(3), false, false); }
                    storyTimer = 0f;
                    storyStep++;
                    lockPlayer = false;
                    arrow.SetTarget(oldManTrans.position);

                }
            }
            else if (storyStep == 3f)
            {
                // The quest text is rewritten on every frame without a message. A click on the old
                // man clears it and moves on.
                if (!message.show)
                {
                    MainQuestText.text = languageManager.GetText(358);
                    MainQuestReqText.text = languageManager.GetText(359);
                }

                if (mouseOverOldMan && Input.GetMouseButtonDown(0))
                {
                    MainQuestText.text = string.Empty;
                    MainQuestReqText.text = string.Empty;
                    storyStep++;
                }
            }
            else if (storyStep == 4f)
            {
                // Step 4 locks the player again on every frame, and after a tenth of a second
                // starts the elder's conversation.
                lockPlayer = true;
                if (!message.show)
                {
                }
                if (storyTimer > .1f)
                {
                    if (elderArrow.activeSelf) { elderArrow.SetActive(false); }
                    if (languageManager) { message.setMessage(languageManager.GetText(4), false, true); }
                    storyTimer = 0f;
                    // Adding 0.1f to 4 rounds to the same float as the literal 4.1f, and 4.1f plus
                    // 0.1f rounds to 4.2f, so the next two branches match. Step 4.2 then assigns
                    // 5f directly.
                    storyStep += .1f;
                }
            }
            else if (storyStep == 4.1f)
            {
                if (!message.show)
                {
                }
                if (storyTimer > 1f)
                {
                    message.setMessage(languageManager.GetText(5), false, true);
                    storyTimer = 0f;
                    storyStep += .1f;
                }
            }
            else if (storyStep == 4.2f)
            {
                if (!message.show)
                {
                }
                if (storyTimer > 1f)
                {
                    message.setMessage(languageManager.GetText(6), false, true);
                    storyTimer = 0f;
                    // Assigning 5f directly keeps the sequence on an exact whole number for the ++
                    // steps that follow.
                    storyStep = 5f;
                }
            }

            else if (storyStep == 5f)
            {
                if (!message.show)
                {
                }
                if (storyTimer > 1f)
                {
                    message.setMessage(languageManager.GetText(7), false, true);
                    storyTimer = 0f;
                    storyStep++;
                }
            }

            else if (storyStep == 6f)
            {
                if (!message.show)
                {
                }
                if (storyTimer > 1f)
                {
                    message.setMessage(languageManager.GetText(8), false, true);
                    storyTimer = 0f;
                    storyStep++;


                    // Step 6 ends the talk. The player is released, the crypt is activated with
                    // its arrow, and the guide arrow points at the crypt.
                    lockPlayer = false;
                    cryptActive = true;
                    cryptArrow.SetActive(true);
                    arrow.SetTarget(CryptTrans.position);
                }
            }

            else if (storyStep == 7f)
            {
                if (!message.show && mouseOverOldMan && Input.GetMouseButtonDown(0)) { message.setMessage(languageManager.GetText(9), false, false); }
                if (!message.show)
                {
                }

                if (storyTimer > 1f)
                {
                    // After one second the old man's fast-travel entry is revealed with particles
                    // and its arrow, and a line explains it.
                    fastTravel.travelEnabled = true;
                    fastTravel.OldManGo.SetActive(true);
                    fastTravel.arrow.SetActive(true);
                    ParticleSystem ps = fastTravel.OldManGo.GetComponentInChildren<ParticleSystem>();
                    var em = ps.emission;
                    em.enabled = true;

                    storyTimer = 0f;
                    message.setMessage(languageManager.GetText(215), false, false);
                    storyStep = 7.1f;
                }
            }
            else if (storyStep == 7.1f)
            {
                // Step 7.1 keeps the quest text up. After 3 seconds it stops the particles and
                // moves to 7.2.
                if (!message.show)
                {
                    MainQuestText.text = languageManager.GetText(360);
                    MainQuestReqText.text = languageManager.GetText(361);
                }
                if (storyTimer > 3f)
                {
                    

                    ParticleSystem ps = fastTravel.OldManGo.GetComponentInChildren<ParticleSystem>();
                    var em = ps.emission;

                    storyTimer = 0f;
                    em.enabled = false;
                    storyStep = 7.2f;
                }

                // For the first two seconds of this step the fast-travel arrow is kept active.
                if (storyTimer < 2f) { if (fastTravel.arrow) { fastTravel.arrow.SetActive(true); } }
                else if (storyStep > 2f && fastTravel.arrow) { DestroyImmediate(fastTravel.arrow); }
            }
            else if (storyStep == 7.2f)
            {
                // Step 7.2 only removes the arrow object and has no exit of its own here.
                if (fastTravel.arrow) { DestroyImmediate(fastTravel.arrow); }
            }


            else if (storyStep == 8f)
            {
                // Step 8 keeps the crypt inactive. After 7 seconds it writes firstRunDone,
                // releases the player and sends them back to the old man.
                cryptActive = false;
                fastTravel.arrow.SetActive(false);
                if (!message.show)
                {
                }

                if (storyTimer > 7f)
                {
                    if (!File.Exists(persistentDataPath + "/firstRunDone")) { File.Create(persistentDataPath + "/firstRunDone").Dispose(); }
                    cryptActive = false;
                    message.setMessage(languageManager.GetText(10), false, false);
                    storyTimer = 0f;
                    lockPlayer = false;
                    fastTravel.travelEnabled = true;
                    elderArrow.SetActive(true);
                    arrow.SetTarget(oldManTrans.position);
                    storyStep++;
                }
            }

            else if (storyStep == 9f)
            {
                // Step 9 works like step 3: the quest text shows until the old man is clicked.
                if (!message.show)
                {
                    MainQuestText.text = languageManager.GetText(362);
                    MainQuestReqText.text = languageManager.GetText(363);

                }

                if (mouseOverOldMan && Input.GetMouseButtonDown(0))
                {
                    MainQuestText.text = string.Empty;
                    MainQuestReqText.text = string.Empty;
                    storyStep++;
                }
            }
            else if (storyStep == 10f)
            {
                if (!message.show)
                {

                }
                // Step 10 locks the player only when its first line fires, 0.1 seconds after the
                // click.
                if (storyTimer > .1f)
                {
                    lockPlayer = true;
                    message.setMessage(languageManager.GetText(11), false, true);
                    storyTimer = 0f;
                    // 10 plus 0.1f rounds to the same float as the literal 10.1f that the next
                    // branch tests.
                    storyStep += .1f;
                    elderArrow.SetActive(false);
                }
            }

            else if (storyStep == 10.1f)
            {
                if (!message.show)
                {
                }
                if (storyTimer > 1f)
                {
                    message.setMessage(languageManager.GetText(12), false, true);
                    storyTimer = 0f;
                    // From 10.1 the sequence assigns 11f and 11.2f directly instead of adding.
                    storyStep = 11f;
                    elderArrow.SetActive(false);
                }
            }

            else if (storyStep == 11f)
            {
                if (!message.show)
                {
                }
                if (storyTimer > 1f)
                {
                    message.setMessage(languageManager.GetText(13), false, true);
                    storyTimer = 0f;
                    storyStep = 11.2f;
                    elderArrow.SetActive(false);
                }
            }
            else if (storyStep == 11.2f)
            {
                if (!message.show)
                {
                }
                if (storyTimer > 1f)
                {
                    message.setMessage(languageManager.GetText(14), false, false);
                    storyTimer = 0f;
                    // Step 11.2 ends the elder's talk. It releases the player and raises the
                    // priest arrow with the guide pointing at the priest.
                    storyStep = 12f;
                    lockPlayer = false;
                    elderArrow.SetActive(false);
                    priestArrow.SetActive(true);
                    arrow.SetTarget(priestTrans.position);
                    priestArrow.SetActive(true);
                }
            }

            else if (storyStep == 12f)
            {
                if (!message.show)
                {
                    MainQuestText.text = languageManager.GetText(364);
                    MainQuestReqText.text = languageManager.GetText(365);
                }
                if (!message.show && handleMenus.activeMenu == HandleMenus.ACTIVEMENU.none)
                {
                    if (mouseOverOldMan)
                    {
                        if (Input.GetMouseButtonDown(0))
                        {
                            message.setMessage(languageManager.GetText(15), false, false);
                        }
                    }

                    else if (mouseOverPriest && Input.GetMouseButtonDown(0))
                    {
                        fastTravel.travelEnabled = false;
                        MainQuestText.text = string.Empty;
                        MainQuestReqText.text = string.Empty;
                        storyStep++;
                    }
                }
            }
            else if (storyStep == 13f)
            {
                if (!message.show)
                {
                }
                // Step 13 locks the player 0.1 seconds after the priest click and starts his
                // lines.
                if (storyTimer > .1f)
                {
                    lockPlayer = true;
                    message.setMessage(languageManager.GetText(16), false, true);
                    storyTimer = 0f;
                    storyStep++;
                    priestArrow.SetActive(false);
                }
            }
            else if (storyStep == 14f)
            {
                if (!message.show)
                {
                }
                if (storyTimer > 1f)
                {
                    message.setMessage(languageManager.GetText(17), false, true);
                    storyTimer = 0f;
                    storyStep++;
                }
            }
            else if (storyStep == 15f)
            {
                if (!message.show)
                {
                }
                if (storyTimer > 1f)
                {
                    // Step 15 prepares the character window tutorial. Only the gold section stays
                    // visible, and the potions, skills and level-up sections are hidden to be
                    // revealed later. The character button is enabled with its intro highlight.
                    message.setMessage(languageManager.GetText(18), false, false);
                    storyTimer = 0f;
                    storyStep++;
                    characterWindow.potionsGo.SetActive(false);
                    characterWindow.skillsShopGo.SetActive(false);
                    characterWindow.levelUpGo.SetActive(false);
                    characterWindow.goldGo.SetActive(true);
                    levelUpArrow.SetActive(false);
                    charStatsArrow.SetActive(false);
                    characterWindow.charButtonActive = true;
                    characterButton.SetActive(true);
                    characterWindow.buttonIntro = true;
                }
            }
            else if (storyStep == 16f)
            {
                if (mouseOverPriest && !message.show && Input.GetMouseButtonDown(0))
                {
                    message.setMessage(languageManager.GetText(19), false, false);
                }

                if (handleMenus.activeMenu == HandleMenus.ACTIVEMENU.character) 
                {
                    // Disabling the close button keeps the player inside the window for the rest
                    // of the tutorial. Step 28 turns it back on.
                    handleMenus.closeButtonEnable = false;
                    // storyTimer is not zeroed when the menu opens, so time spent before opening
                    // counts. With 5 seconds already elapsed, the arrow and the line both fire in
                    // the first frame the menu is open.
                    if (storyTimer > 3f)
                    {
                        charStatsArrow.SetActive(true);
                    }
                    
                    if (!message.show)
                    {
                    }
                    if (storyTimer > 4.5f)
                    {
                        message.setMessage(languageManager.GetText(20), false, true);
                        storyTimer = 0f;
                        storyStep++;
                        // The character button's highlight is turned off once the window is in
                        // use.
                        characterWindow.buttonIntro = false;
                    }
                }
            }
            else if (storyStep == 17f)
            {
                if (!message.show)
                {
                }
                // Steps 17–22.1 are a run of lines two seconds apart. Steps 19.1 and 22.1 are
                // assigned as literals so that the following whole steps stay exact.
                if (storyTimer > 2f)
                {
                    message.setMessage(languageManager.GetText(21), false, true);
                    storyTimer = 0f;
                    storyStep++;
                }
            }
            else if (storyStep == 18f)
            {
                if (!message.show)
                {
                }
                if (storyTimer > 2f)
                {
                    message.setMessage(languageManager.GetText(22), false, false);
                    storyTimer = 0f;
                    storyStep++;
                }
            }
            else if (storyStep == 19f)
            {
                if (!message.show)
                {
                }

                if (storyTimer > 2f)
                {
                    message.setMessage(languageManager.GetText(23), false, true);
                    storyTimer = 0f;
                    storyStep = 19.1f;
                }
            }
            else if (storyStep == 19.1f)
            {
                if (!message.show)
                {
                }

                if (storyTimer > 2f)
                {
                    message.setMessage(languageManager.GetText(24), false, true);
                    storyTimer = 0f;
                    storyStep = 20f;
                }
            }
            else if (storyStep == 20f)
            {
                if (!message.show)
                {
                }
                if (storyTimer > 2f)
                {
                    message.setMessage(languageManager.GetText(25), false, true);
                    storyTimer = 0f;
                    storyStep++;
                }
            }
            else if (storyStep == 21f)
            {
                if (!message.show)
                {
                }
                if (storyTimer > 2f)
                {
                    message.setMessage(languageManager.GetText(26), false, true);
                    storyTimer = 0f;
                    storyStep++;
                }
            }
            else if (storyStep == 22f)
            {
                if (!message.show)
                {
                }
                if (storyTimer > 2f)
                {
                    message.setMessage(languageManager.GetText(27), false, true);
                    storyTimer = 0f;
                    storyStep = 22.1f;
                }
            }
            else if (storyStep == 22.1f)
            {
                if (!message.show)
                {
                }
                if (storyTimer > 2f)
                {
                    message.setMessage(languageManager.GetText(28), false, false);
                    storyTimer = 0f;
                    storyStep = 23f;
                    // The stats arrow is hidden as the stats part of the tour ends.
                    charStatsArrow.SetActive(false);
                }
            }
            else if (storyStep == 23f)
            {
                if (!message.show)
                {
                }

                // At 1 second the level-up section and its arrow appear, and at 2 seconds the line
                // explaining them plays.
                if (storyTimer > 1f)
                {
                    levelUpArrow.SetActive(true);
                    characterWindow.levelUpGo.SetActive(true);
                }

                if (storyTimer > 2f)
                {
                    message.setMessage(languageManager.GetText(29), false, true);
                    storyTimer = 0f;
                    storyStep++;
                }
            }
            else if (storyStep == 24f)
            {
                if (!message.show)
                {
                }
                if (storyTimer > 2f)
                {
                    message.setMessage(languageManager.GetText(30), false, false);
                    storyTimer = 0f;
                    storyStep++;

                }
            }
            else if (storyStep == 25f)
            {
                // Step 25 waits until the player level is exactly 2. It then writes
                // priest_intro_done, re-enables travel and the crypt, and removes the level-up
                // arrow.
                if (globalControll.playerLevel == 2)
                {
                    if (!File.Exists(persistentDataPath + "/priest_intro_done")) { File.Create(persistentDataPath + "/priest_intro_done").Dispose(); }
                    fastTravel.travelEnabled = true;
                    cryptActive = true;
                    levelUpArrow.SetActive(false);
                    storyStep++;
                }
            }
            else if (storyStep == 26f)
            {
                if (!message.show)
                {
                }
                if (storyTimer > 2f)
                {
                    message.setMessage(languageManager.GetText(31), false, true);
                    storyTimer = 0f;
                    storyStep++;
                }
            }
            else if (storyStep == 27f)
            {
                if (!message.show)
                {
                }
                if (storyTimer > 2f)
                {
                    message.setMessage(languageManager.GetText(32), false, true);
                    storyTimer = 0f;
                    storyStep++;
                    // The exit arrow marks the close button, which is re-enabled on the next step.
                    exitArrow.SetActive(true);
                }
            }
            else if (storyStep == 28f)
            {
                if (!message.show)
                {
                }
                if (storyTimer > 2f)
                {
                    message.setMessage(languageManager.GetText(33), false, false);
                    storyTimer = 0f;
                    // With the close button restored, step 29 can notice the player leaving the
                    // character window.
                    handleMenus.closeButtonEnable = true;
                    storyStep++;
                }
            }
            else if (storyStep == 29f)
            {
                // Step 29 advances as soon as the character menu is no longer the active one. It
                // reveals the priest's fast-travel entry and releases the player.
                if (handleMenus.activeMenu != HandleMenus.ACTIVEMENU.character)
                {
                    storyStep = 29.1f;
                    fastTravel.priestGo.SetActive(true);
                    ParticleSystem ps = fastTravel.priestGo.GetComponentInChildren<ParticleSystem>();
                    var em = ps.emission;
                    em.enabled = true;

                    storyTimer = 0f;
                    exitArrow.SetActive(false);
                    lockPlayer = false;
                    cryptActive = true;
                }
            }

            else if (storyStep == 29.1f)
            {
                if (!message.show)
                {

                }
                // Three seconds later the quest text is set and the priest entry's particles are
                // switched off.
                if (storyTimer > 3f)
                {
                    MainQuestText.text = languageManager.GetText(491);
                    MainQuestReqText.text = languageManager.GetText(492);

                    ParticleSystem ps = fastTravel.priestGo.GetComponentInChildren<ParticleSystem>();
                    var em = ps.emission;
                    em.enabled = false;
                    storyStep = 29.2f;
                }
            }

            else if (storyStep == 29.2f)
            {
                if (mouseOverOldMan && Input.GetMouseButtonDown(0))
                {
                    message.setMessage(languageManager.GetText(34), false, false);
                }
                
                if (handleMenus.activeMenu == HandleMenus.ACTIVEMENU.dungeons)
                {
                    // Opening the dungeons menu freezes global input and the close button for the
                    // food tutorial.
                    globalControll.lockInput = true;
                    lockPlayer = true;
                    handleMenus.closeButtonEnable = false;
                    storyTimer = 0f;
                    // The food-level arrow is cleared first so that step 30 can raise it again
                    // after a second.
                    if (foodLevelArrow.activeSelf) { foodLevelArrow.SetActive(false); }
                    storyStep = 30f;
                }
            }
            else if (storyStep == 30f)
            {
                if (!message.show)
                {
                }
                if (storyTimer > 1f)
                {
                    // At 1 second the food panel and its level arrow appear, and at 2 seconds the
                    // first food line plays.
                    if (!foodLevelArrow.activeSelf) { foodLevelArrow.SetActive(true); }
                    if (!foodPanel.activeSelf) { foodPanel.SetActive(true); }
                }
                if (storyTimer > 2f)
                {
                    message.setMessage(languageManager.GetText(35), false, true);
                    storyTimer = 0f;
                    storyStep++;
                }
            }
            else if (storyStep == 31f)
            {
                if (!message.show)
                {
                }
                if (storyTimer > 2f)
                {

                    // The level arrow is exchanged for the food arrow before the second food line.
                    foodLevelArrow.SetActive(false);
                    foodArrow.SetActive(true);
                    message.setMessage(languageManager.GetText(36), false, false);
                    storyTimer = 0f;
                    storyStep = 31.1f;
                }
            }
            else if (storyStep == 31.1f)
            {
                if (storyTimer > 2f)
                {
                    // Steps 31.1 and 31.2 both activate the add-food arrow and button. While
                    // storyStep is exactly one of these values, the editor tint at the top is
                    // forced to connectionColor.
                    addFoodArrow.SetActive(true);
                    addFoodButton.SetActive(true);
                    foodArrow.SetActive(false);
                    message.setMessage(languageManager.GetText(458), false, true);
                    storyTimer = 0f;
                    storyStep = 31.2f;
                }
            }

            else if (storyStep == 31.2f)
            {
                if (storyTimer > 2f)
                {
                    addFoodArrow.SetActive(true);
                    addFoodButton.SetActive(true);
                    foodArrow.SetActive(false);
                    message.setMessage(languageManager.GetText(501), false, false);
                    storyTimer = 0f;
                    storyStep = 32f;
                }
            }
            else if (storyStep == 32f)
            {
                if (!message.show)
                {
                }
                if (storyTimer > 2f)
                {
                    // Step 32 writes food_Intro and releases the input lock, the player and the
                    // close button.
                    if (!File.Exists(persistentDataPath + "/food_Intro")) { File.Create(persistentDataPath + "/food_Intro").Dispose(); }
                    globalControll.lockInput = false;
                    lockPlayer = false;
                    handleMenus.closeButtonEnable = true;
                    addFoodArrow.SetActive(false);
                    message.setMessage(languageManager.GetText(37), false, false);
                    storyTimer = 0f;
                    storyStep++;
                }
            }

            else if (storyStep == 33f) { MainQuestText.text = languageManager.GetText(491); MainQuestReqText.text = languageManager.GetText(492); storyStep = 33.1f; }
            else if (storyStep == 33.1f) { if (File.Exists(persistentDataPath + "/Dungeon_2")) { storyStep = 34f; } }

            else if (storyStep == 34f)
            {
                // Step 34 is entered once the Dungeon_2 marker exists. The crypt is kept inactive,
                // and the elder's line plays after 7 seconds.
                cryptActive = false;
                if (!message.show)
                {
                }

                if (storyTimer > 7f)
                {
                    message.setMessage(languageManager.GetText(38), false, false);
                    storyTimer = 0f;
                    storyStep++;
                    lockPlayer = false;
                    cryptActive = false;
                    elderArrow.SetActive(true);
                    arrow.SetTarget(oldManTrans.position);
                }
            }

            else if (storyStep == 35f)
            {
                if (!message.show)
                {
                    MainQuestText.text = languageManager.GetText(366);
                    MainQuestReqText.text = languageManager.GetText(367);
                }

                // A click on the old man clears the quest text and locks the player for the quest
                // introduction.
                if (mouseOverOldMan && Input.GetMouseButtonDown(0))
                {
                    MainQuestText.text = string.Empty;
                    MainQuestReqText.text = string.Empty;
                    elderArrow.SetActive(false);
                    lockPlayer = true;
                    storyStep++;
                }
            }
            else if (storyStep == 36f)
            {
                if (!message.show)
                {
                }
                if (storyTimer > .5f)
                {
                    message.setMessage(languageManager.GetText(39), false, true);
                    storyTimer = 0f;
                    storyStep++;
                }
            }
            else if (storyStep == 37f)
            {
                if (!message.show)
                {
                }
                if (storyTimer > .5f)
                {
                    // Every quest in quests is initialized before the quest sign is shown, so the
                    // board has content when it opens.
                    for (int i = 0; i < quests.Length; i++)
                    {
                        quests[i].InitQuests();
                    }
                    // The guide arrow targets the parent of questsArrow, which is the sign it sits
                    // on.
                    arrow.SetTarget(questsArrow.transform.parent.position);
                    questsArrow.SetActive(true);
                    questsSign.SetActive(true);
                    questsActive = true;
                    elderArrow.SetActive(false);
                    MainQuestText.text = languageManager.GetText(499);
                    MainQuestReqText.text = languageManager.GetText(500);
                    lockPlayer = false;
                    message.setMessage(languageManager.GetText(40), false, false);
                    storyTimer = 0f;

                    storyStep++;
                }
            }
            else if (storyStep == 38f)
            {
                // Step 38 waits for the quests menu, then writes gotQuests and marks all three
                // quest UI entries as introduced and due for reload.
                if (handleMenus.activeMenu == HandleMenus.ACTIVEMENU.quests)
                {
                    if (!File.Exists(Application.persistentDataPath + "/gotQuests")) { File.Create(Application.persistentDataPath + "/gotQuests").Dispose(); }

                    // uiQuests must hold at least three entries. Indices 0–2 are addressed
                    // directly here and in the swamp steps.
                    uiQuests[0].questIntroDone = true;
                    uiQuests[1].questIntroDone = true;
                    uiQuests[2].questIntroDone = true;
                    uiQuests[0].reload = true;
                    uiQuests[1].reload = true;
                    uiQuests[2].reload = true;

                    MainQuestText.text = string.Empty;
                    MainQuestReqText.text = string.Empty;
                    questsSign.SetActive(false);
                    questsArrow.SetActive(false);
                    // The close button is held off briefly. Step 39 restores it half a second
                    // later with its line.
                    handleMenus.closeButtonEnable = false;
                    lockPlayer = true;
                    storyStep++;
                }
            }


            else if (storyStep == 39f)
            {
                if (!message.show)
                {
                }

                if (storyTimer > .5f)
                {
                    lockPlayer = false;
                    message.setMessage(languageManager.GetText(41), false, false);
                    storyTimer = 0f;
                    storyStep++;
                    handleMenus.closeButtonEnable = true;
                    cryptActive = true;
                    // Targeting the arrow at its own position parks the guide pointer. The same
                    // idiom follows other reached targets.
                    arrow.SetTarget(arrow.transform.position);
                    // quest_Intro records the quest tutorial as done, and the quest text switches
                    // back to the general objective.
                    if (!File.Exists(persistentDataPath + "/quest_Intro")) { File.Create(persistentDataPath + "/quest_Intro").Dispose(); }

                    MainQuestText.text = languageManager.GetText(491);
                    MainQuestReqText.text = languageManager.GetText(492);
                }
            }
            else if (storyStep == 40f) { storyStep = 40.1f; }
            else if (storyStep == 40.1f) { MainQuestText.text = languageManager.GetText(491); MainQuestReqText.text = languageManager.GetText(492); storyStep = 40.2f; }
            else if (storyStep == 40.2f) { }
            else if (storyStep == 40.3f)
            {
                // Step 40.2 idles. From 40.3 the player is placed at exitPos and the potion shop
                // appears before step 41.
                storyStep = 41f;
                // Both the walk target and the transform are set. The player is moved there
                // instantly and does not walk back towards an old click point.
                playerMenu.mouseClickPos = exitPos.position;
                playerMenu.transform.position = exitPos.position;
                potionsShopGo.SetActive(true);
            }
            else if (storyStep == 41f)
            {
                if (!message.show)
                {
                }
                // After 3 seconds the guide and arrow point at the potion shop and the quest text
                // names it.
                if (storyTimer > 3f)
                {
                    cryptActive = false;
                    arrow.SetTarget(potionsShopArrow.transform.position);
                    potionsShopArrow.SetActive(true);
                    MainQuestText.text = languageManager.GetText(493);
                    MainQuestReqText.text = languageManager.GetText(494);
                    lockPlayer = false;
                    message.setMessage(languageManager.GetText(42), false, false);
                    storyTimer = 0f;
                    storyStep++;
                }
            }
            else if (storyStep == 42f)
            {

                // Clicking the shop clears the quest text, freezes travel and movement, and
                // disables the close button for the shop tour.
                if (mouseOverShop && Input.GetMouseButtonDown(0))
                {
                    MainQuestText.text = string.Empty;
                    MainQuestReqText.text = string.Empty;
                    fastTravel.travelEnabled = false;
                    storyTimer = 0f;
                    lockPlayer = true;
                    storyStep++;
                    potionsShopArrow.SetActive(false);
                    handleMenus.closeButtonEnable = false;
                }
            }
            else if (storyStep == 43f)
            {
                if (!message.show)
                {
                }
                if (storyTimer > .5f)
                {
                    message.setMessage(languageManager.GetText(43), false, true);
                    storyTimer = 0f;
                    potionsShopArrow.SetActive(false);
                    storyStep++;
                }
            }
            else if (storyStep == 44f)
            {
                if (!message.show)
                {
                }

                if (storyTimer > 1f)
                {
                    message.setMessage(languageManager.GetText(44), false, true);
                    storyTimer = 0f;
                    storyStep++;
                }
            }
            else if (storyStep == 45f)
            {
                if (!message.show)
                {
                }
                if (storyTimer > 1f)
                {
                    message.setMessage(languageManager.GetText(45), false, false);
                    storyTimer = 0f;
                    storyStep++;
                }
            }
            else if (storyStep == 46f)
            {
                if (!message.show)
                {
                }
                if (storyTimer > 1f)
                {
                    message.setMessage(languageManager.GetText(46), false, false);
                    storyTimer = 0f;
                    // Step 46 highlights the character button and keeps the close button off, so
                    // the player opens the window and stays in it.
                    characterWindow.buttonIntro = true;
                    handleMenus.closeButtonEnable = false;
                    storyStep++;
                }
            }
            else if (storyStep == 47f)
            {
                // Opening the character menu reveals the potions section and its add control, then
                // removes the button highlight.
                if (handleMenus.activeMenu == HandleMenus.ACTIVEMENU.character)
                {
                    characterWindow.potionsGo.SetActive(true);
                    characterWindow.potionsAddGo.SetActive(true);

                    characterWindow.buttonIntro = false;

                    storyStep++;
                }
            }
            else if (storyStep == 48f)
            {
                if (!message.show)
                {
                }
                // The potions arrow appears at 1 second and the line at 3 seconds. 48.1 is
                // assigned as a literal before returning to 49.
                if (storyTimer > 1f)
                {
                    potionsArrow.SetActive(true);
                }
                if (storyTimer > 3f)
                {
                    message.setMessage(languageManager.GetText(47), false, true);
                    storyTimer = 0f;
                    storyStep = 48.1f;
                }
            }
            else if (storyStep == 48.1f)
            {
                if (!message.show)
                {
                }
                if (storyTimer > 1f)
                {
                    message.setMessage(languageManager.GetText(533), false, true);
                    storyTimer = 0f;
                    storyStep = 49f;
                }
            }
            else if (storyStep == 49f)
            {
                if (!message.show)
                {
                }
                if (storyTimer > 1f)
                {
                    message.setMessage(languageManager.GetText(48), false, true);
                    storyTimer = 0f;
                    storyStep++;
                }
            }
            else if (storyStep == 50f)
            {
                if (!message.show)
                {
                }
                if (storyTimer > 1f)
                {
                    message.setMessage(languageManager.GetText(49), false, true);
                    storyTimer = 0f;
                    storyStep++;
                }
            }
            else if (storyStep == 51f)
            {
                if (!message.show)
                {
                }
                if (storyTimer > 1f)
                {
                    message.setMessage(languageManager.GetText(50), false, false);
                    storyTimer = 0f;
                    storyStep++;
                }
            }
            else if (storyStep == 52f)
            {
                if (!message.show)
                {
                }
                if (storyTimer > 1f)
                {
                    // The potions arrow is removed with the last potion line. The bag arrow
                    // follows in 52.1.
                    potionsArrow.SetActive(false);
                    message.setMessage(languageManager.GetText(51), false, false);
                    storyTimer = 0f;
                    storyStep = 52.1f;
                }
            }
            else if (storyStep == 52.1f)
            {
                if (storyTimer > 1f)
                {
                    // The bag arrow appears after 1 second and the line after 3. Step 53 hides the
                    // arrow on its first frame.
                    bagArrowGo.SetActive(true);
                }

                if (storyTimer > 3f)
                {
                    message.setMessage(languageManager.GetText(534), false, false);
                    storyTimer = 0f;
                    storyStep = 53f;
                }
            }
            else if (storyStep == 53f)
            {
                if (bagArrowGo.activeSelf) { bagArrowGo.SetActive(false); }

                if (!message.show)
                {
                }
                if (storyTimer > 2f)
                {
                    // Step 53 writes shop_Intro and reveals the shop's fast-travel entry. It
                    // unlocks potions, restores controls and reactivates the crypt.
                    if (!File.Exists(persistentDataPath + "/shop_Intro")) { File.Create(persistentDataPath + "/shop_Intro").Dispose(); }
                    fastTravel.travelEnabled = true;
                    fastTravel.bestGo.SetActive(true);
                    ParticleSystem ps = fastTravel.bestGo.GetComponentInChildren<ParticleSystem>();
                    var em = ps.emission;
                    em.enabled = true;

                    lockPlayer = false;
                    mainPotions.potionsLocked = false;
                    handleMenus.closeButtonEnable = true;
                    message.setMessage(languageManager.GetText(52), false, false);
                    storyTimer = 0f;
                    storyStep++;
                    cryptActive = true;
                }
            }

            else if (storyStep == 54f)
            {
                // Step 54 sets the quest text only once languageManager is available and no
                // message is open, then moves to 54.1 in the same frame.
                if (!message.show)
                {
                    if (languageManager)
                    {
                        MainQuestText.text = languageManager.GetText(371);
                        MainQuestReqText.text = languageManager.GetText(372);
                        storyStep = 54.1f;
                    }
                }
            }

            else if (storyStep == 54.1f)
            {
                // Step 54.1 waits until all five progress flags agree: first weapon, first debuff,
                // shop intro and dungeon 3 are true, and crackDone is false. It then clears the
                // quest UI, moves the guard and the player, and stops the main theme.
                if (first_weapon && crackDone==false && first_debuff && shop_intro && dungeon_3)
                {
                    uiQuests[0].gameObject.SetActive(false);
                    uiQuests[1].gameObject.SetActive(false);
                    uiQuests[2].gameObject.SetActive(false);
                    MainQuestText.text = string.Empty;
                    MainQuestReqText.text = string.Empty;
                    fastTravel.travelEnabled = false;
                    // The guard is placed on its fourth waypoint, so wayPoints needs at least four
                    // entries.
                    guard.transform.position = guard.wayPoints[3].transform.position;
                    characterWindow.charButtonActive = false;

                    playerMenu.mouseClickPos = exitPos.position;
                    playerMenu.transform.position = exitPos.position;

                    lockPlayer = true;
                    cryptActive = false;
                    mainTheme.SetActive(false);
                    storyStep = 55f;
                }
            }


            else if (storyStep == 55f)
            {
                if (!message.show)
                {
                }
                // After 4 seconds the attack starts. The bank intro is switched off so it cannot
                // interrupt, the carriage guards appear and the camera shakes.
                if (storyTimer > 4f)
                {
                    cryptActive = false;
                    handleMenus.bankGuyEnabled = false;
                    carriageGuards.SetActive(true);
                    guard.enabled = true;
                    camShake.shake = 1f;
                    message.setMessage(languageManager.GetText(53), false, false);
                    storyTimer = 0f;

                    storyStep++;
                }
            }
            else if (storyStep == 56f)
            {
                if (!message.show)
                {
                }
                if (storyTimer > .1f)
                {
                    // A tenth of a second later the village guards are hidden and the guard runs
                    // to the crypt.
                    villageGuards.SetActive(false);
                    guard.runToCrypt = true;
                    storyTimer = 0f;
                    storyStep++;
                }
            }
            else if (storyStep == 57f)
            {
                if (storyTimer > 3f)
                {
                    cariageArrow.SetActive(true);
                    arrow.SetTarget(cariageArrow.transform.position);
                    message.setMessage(languageManager.GetText(54), false, false);
                    // Every zombie collider is disabled while the player is guided to the
                    // carriage.
                    for (int i = 0; i < zombieColliders.Length; i++) { zombieColliders[i].enabled = false; }
                    storyTimer = 0f;
                    lockPlayer = false;

                    storyStep++;
                }
            }

            else if (storyStep == 58f)
            {
                if (!message.show)
                {
                    MainQuestText.text = languageManager.GetText(373);
                    MainQuestReqText.text = languageManager.GetText(374);
                }
                // Half a second into step 58 the guard is sent to the street. Meanwhile the quest
                // text is shown when no message is open.
                if (storyTimer > .5f)
                {
                    guard.runToStreet = true;
                    storyTimer = 0f;
                    storyStep++;
                }
            }
            else if (storyStep == 59f)
            {
                // Step 59 waits for the carriage trigger. It then pins the player at
                // playerPosTrans, zooms the view, removes the trigger and raises an arrow over
                // every zombie.
                if (cariageTrigger.onTrigger)
                {
                    if (!message.show)
                    {
                        MainQuestText.text = string.Empty;
                        MainQuestReqText.text = string.Empty;
                    }
                    playerMenu.mouseClickPos = playerPosTrans.position;
                    // resizeOrtho with orthoSize 5.4 zooms the camera out for the fight.
                    playerMenu.resizeOrtho = true;
                    playerMenu.orthoSize = 5.4f;
                    triggerGo.SetActive(false);
                    cariageArrow.SetActive(false);
                    lockPlayer = true;
                    message.setMessage(languageManager.GetText(55), false, false);
                    for (int i = 0; i < zombieArrows.Length; i++) { zombieArrows[i].SetActive(true); }
                    storyTimer = 0f;
                    storyStep++;
                }
            }
            else if (storyStep == 60f)
            {
                // The player stays pinned at the carriage position on every frame of step 60.
                playerMenu.mouseClickPos = playerPosTrans.position;
                if (storyTimer > 1f)
                {
                    arrow.SetTarget(cariageArrow.transform.position);
                    message.setMessage(languageManager.GetText(56), false, false);
                    storyTimer = 0f;
                    // The side colliders are removed once the zombie line has played.
                    sideCollidersGo.SetActive(false);
                    storyStep++;
                }
            }

            else if (storyStep == 61f)
            {
                // Step 61 shows the fight objective and calls AttackZombie on every frame without
                // a message. This branch does not move storyStep itself.
                if (!message.show)
                {
                    MainQuestText.text = languageManager.GetText(375);
                    MainQuestReqText.text = languageManager.GetText(376);
                }


                //combat guard + play
                if (!message.show) { AttackZombie(); }
            }

            else if (storyStep == 62f)
            {
                // Step 62 begins after the fight. Half a second later the zoom and move speed are
                // restored and the three fighting guards' colliders come back on. The crack is
                // then marked as the next target.
                if (!message.show)
                {
                    MainQuestText.text = string.Empty;
                    MainQuestReqText.text = string.Empty;
                }
                if (storyTimer > .5f)
                {
                    playerMenu.orthoSize = 4.5f;
                    playerMenu.playerMoveSpeed = 4f;
                    // fightingGuard must have at least three entries.
                    fightingGuard[0].boxCollide.enabled = true;
                    fightingGuard[1].boxCollide.enabled = true;
                    fightingGuard[2].boxCollide.enabled = true;
                    crackArrow.SetActive(true);
                    arrow.SetTarget(crackArrow.transform.position);
                    cariageColliderGo.SetActive(true);
                    lockPlayer = false;
                    message.setMessage(languageManager.GetText(57), false, false);
                    storyTimer = 0f;
                    storyStep++;
                    // crackDungeon is set here and again when the crack is clicked in step 65.
                    if (globalControll) { globalControll.crackDungeon = true; }
                }
            }

            else if (storyStep == 63f)
            {
                // The crack arrow is cleared once the player is within 2 units of it. Vector2
                // distance ignores depth.
                if (Vector2.Distance(playerMenu.transform.position, crackArrow.transform.position) < 2f)
                {
                    crackArrow.SetActive(false);
                    storyStep++;
                }
            }

            else if (storyStep == 64f)
            {
                MainQuestText.text = string.Empty;
                MainQuestReqText.text = string.Empty;
                if (storyTimer > .5f)
                {
                    arrow.SetTarget(playerMenu.transform.position);
                    message.setMessage(languageManager.GetText(58), false, false);
                    storyTimer = 0f;
                    storyStep++;
                }
            }

            else if (storyStep == 65f)
            {
                if (!message.show)
                {
                    MainQuestText.text = languageManager.GetText(377);
                    MainQuestReqText.text = languageManager.GetText(378);
                }
                // Clicking the crack enters it for free. The food cost is set to 0 and foodPaid is
                // marked before Enter is called with 5.
                if (!message.show && mouseOverCrack && Input.GetMouseButtonDown(0))
                {
                    storyStep++;
                    globalControll.crackDungeon = true;
                    enterDungeon.FoodCost(0);
                    enterDungeon.foodPaid = true;
                    enterDungeon.Enter(5);
                }
            }

            else if (storyStep == 66f)
            {
                // Step 66 lasts one frame. It freezes travel and the player and leaves the crypt
                // off for the return from the crack.
                fastTravel.travelEnabled = false;
                cryptActive = false;
                lockPlayer = true;
                storyStep++;
            }

            else if (storyStep == 67f)
            {
                // While crackDungeon is false on step 67, the player is held at crackExitPos on
                // every frame.
                if (!globalControll.crackDungeon) 
                {
                    playerMenu.mouseClickPos = crackExitPos.position;
                    playerMenu.transform.position = crackExitPos.position;
                }


                if (!message.show)
                {
                }

                // After 2 seconds the arrow over the guard appears.
                if (storyTimer > 2f) { crackExitGuardArrow.SetActive(true); }


                // The closing line waits for both 7 seconds and a fully transparent fader, so it
                // never plays during a fade.
                if (fader.faderColor.a <= 0 && storyTimer > 7f)
                {
                    if (globalControll)
                    {
                        globalControll.crackDungeon = false;
                    }
                    message.setMessage(languageManager.GetText(59), false, false);
                    handleMenus.bankGuyEnabled = false;
                    lockPlayer = false;
                    storyTimer = 0f;
                    storyStep++;
                }
            }
            else if (storyStep == 68f)
            {
                // Step 68 waits for a click on the guard while nothing else is open, then locks
                // the player for his two lines.
                if (!message.show && handleMenus.activeMenu == HandleMenus.ACTIVEMENU.none && mouseOverGuard && Input.GetMouseButtonDown(0))
                {
                    crackExitGuardArrow.SetActive(false);
                    lockPlayer = true;
                    storyStep++;
                }
            }
            else if (storyStep == 69f)
            {
                if (!message.show)
                {
                }
                if (storyTimer > .5f)
                {
                    message.setMessage(languageManager.GetText(60), false, true);
                    storyTimer = 0f;
                    storyStep++;
                }
            }
            else if (storyStep == 70f)
            {
                if (!message.show)
                {
                }
                if (storyTimer > .5f)
                {
                    // Step 70 sends the player to the smith and sets smithActive. This also stops
                    // the separate smith intro block at the top of the method.
                    message.setMessage(languageManager.GetText(61), false, false);
                    lockPlayer = false;
                    arrow.SetTarget(smithTrans.position);
                    smithActive = true;
                    smithArrow.SetActive(true);
                    storyTimer = 0f;
                    fastTravel.travelEnabled = true;
                    storyStep++;
                }
            }

            else if (storyStep == 71f)
            {
                if (!message.show)
                {
                    MainQuestText.text = languageManager.GetText(379);
                    MainQuestReqText.text = languageManager.GetText(380);
                }

                // Clicking the smith starts his tutorial. The bank intro is re-enabled here and
                // the smith's upgrade panel is hidden until step 80.
                if (!message.show && mouseOverSmith && Input.GetMouseButtonDown(0))
                {
                    fastTravel.travelEnabled = false;
                    MainQuestText.text = string.Empty;
                    MainQuestReqText.text = string.Empty;
                    handleMenus.bankGuyEnabled = true;
                    smithArrow.SetActive(false);
                    smithUpgradeGo.SetActive(false);
                    lockPlayer = true;
                    storyStep++;
                }
            }
            else if (storyStep == 72f)
            {
                if (!message.show)
                {
                }
                if (storyTimer > .5f)
                {
                    message.setMessage(languageManager.GetText(62), false, true);
                    storyTimer = 0f;
                    storyStep++;
                }
            }
            else if (storyStep == 73f)
            {
                if (!message.show)
                {
                }
                if (storyTimer > .5f)
                {
                    message.setMessage(languageManager.GetText(63), false, true);
                    storyTimer = 0f;
                    storyStep++;
                }
            }

            else if (storyStep == 74f)
            {
                if (!message.show)
                {
                }
                if (storyTimer > .5f)
                {
                    message.setMessage(languageManager.GetText(64), false, true);
                    storyTimer = 0f;
                    storyStep++;
                }
            }
            else if (storyStep == 75f)
            {
                if (!message.show)
                {
                }
                if (storyTimer > .5f)
                {
                    message.setMessage(languageManager.GetText(65), false, false);
                    storyTimer = 0f;
                    characterWindow.buttonIntro = true;
                    handleMenus.closeButtonEnable = false;
                    storyStep++;
                }
            }
            else if (storyStep == 76f)
            {
                // Step 76 advances once the character window is open and no message is showing.
                if (!message.show && characterWindow.charWindowOpen)
                {
                    storyStep++;
                }
            }
            else if (storyStep == 77f)
            {
                if (!message.show)
                {
                }
                // The first smith arrow appears after half a second and the line after 2.5
                // seconds.
                if (storyTimer > .5f)
                {
                    smithArrow_1.SetActive(true);
                }

                if (storyTimer > 2.5f)
                {
                    message.setMessage(languageManager.GetText(66), false, true);
                    storyTimer = 0f;
                    storyStep++;
                }
            }

            else if (storyStep == 78f)
            {
                if (!message.show)
                {
                }
                if (storyTimer > 1.5f)
                {
                    message.setMessage(languageManager.GetText(67), false, true);
                    storyTimer = 0f;
                    storyStep++;
                }
            }
            else if (storyStep == 79f)
            {
                if (!message.show)
                {
                }
                if (storyTimer > 1.5f)
                {
                    message.setMessage(languageManager.GetText(68), false, false);
                    storyTimer = 0f;
                    storyStep++;
                }
            }
            else if (storyStep == 80f)
            {
                if (!message.show)
                {
                }
                // At 0.5 seconds the first arrow is exchanged for the upgrade panel, the second
                // arrow follows at 1 second and the line at 2 seconds.
                if (storyTimer > .5f)
                {
                    smithArrow_1.SetActive(false);
                    smithUpgradeGo.SetActive(true);
                }
                if (storyTimer > 1f)
                {
                    smithArrow_2.SetActive(true);
                }
                if (storyTimer > 2f)
                {
                    message.setMessage(languageManager.GetText(69), false, false);
                    storyTimer = 0f;
                    storyStep++;
                }
            }

            else if (storyStep == 81f)
            {
                if (!message.show)
                {
                }
                if (storyTimer > .5f)
                {
                    smithArrow_2.SetActive(false);
                }

                if (storyTimer > 1f)
                {
                    smithArrow_3.SetActive(true);
                    smithArrow_4.SetActive(true);
                }

                if (storyTimer > 2f)
                {
                    message.setMessage(languageManager.GetText(70), false, true);
                    storyTimer = 0f;
                    storyStep++;
                }
            }
            else if (storyStep == 82f)
            {
                if (!message.show)
                {
                }
                if (storyTimer > 1.5f)
                {
                    message.setMessage(languageManager.GetText(71), false, false);
                    storyTimer = 0f;
                    storyStep++;
                }
            }

            else if (storyStep == 83f)
            {
                // Step 83 waits for the firstUpgrade marker, whoever writes it, then clears both
                // remaining arrows.
                if (File.Exists(persistentDataPath + "/firstUpgrade"))
                {
                    smithArrow_3.SetActive(false);
                    smithArrow_4.SetActive(false);
                    storyStep = 84f;
                }
            }

            else if (storyStep == 84f)
            {
                if (!message.show)
                {
                }
                if (storyTimer > 1.5f)
                {
                    message.setMessage(languageManager.GetText(72), false, true);
                    storyTimer = 0f;
                    storyStep++;
                }
            }
            
            else if(storyStep == 85f)
            {
                if (!message.show)
                {
                }
                if (storyTimer > .5f)
                {
                    // Step 85 writes smithDone and reveals the smith's fast-travel entry, then
                    // restores the player, the close button, the crypt and travel.
                    if (!File.Exists(persistentDataPath + "/smithDone")) { File.Create(persistentDataPath + "/smithDone").Dispose(); }

                    fastTravel.smithGo.SetActive(true);
                    ParticleSystem ps = fastTravel.smithGo.GetComponentInChildren<ParticleSystem>();
                    var em = ps.emission;
                    em.enabled = true;

                    message.setMessage(languageManager.GetText(73), false, false);
                    storyTimer = 0f;
                    lockPlayer = false;
                    handleMenus.closeButtonEnable = true;
                    cryptActive = true;
                    fastTravel.travelEnabled = true;
                    storyStep++;
                }
            }
            else if (storyStep == 86f)
            {
                // Step 86 is an open state. It keeps the quest text up and answers old-man clicks
                // at random.
                if (!message.show)
                {
                    if (languageManager)
                    {
                        MainQuestText.text = languageManager.GetText(371);
                        MainQuestReqText.text = languageManager.GetText(372);
                    }
                }
                if (mouseOverOldMan && !message.show && Input.GetMouseButtonDown(0))
                {
                    // Range(0, 4) returns 0–3, one for each of texts 74–77.
                    int i = UnityEngine.Random.Range(0, 4);
                    if (i == 0)
                    {
                        message.setMessage(languageManager.GetText(74), false, false);
                    }
                    else if (i == 1)
                    {
                        message.setMessage(languageManager.GetText(75), false, false);
                    }
                    else if (i == 2)
                    {
                        message.setMessage(languageManager.GetText(76), false, false);
                    }
                    else if (i == 3)
                    {
                        message.setMessage(languageManager.GetText(77), false, false);
                    }
                }
            }

            //Pet Stuory
            else if (storyStep == 87f)
            {
                // Step 87 starts the pet story. The player is placed at the exit, the first pet is
                // made visible and the centre old man is swapped for the one by the pet.
                playerMenu.mouseClickPos = exitPos.position;
                playerMenu.transform.position = exitPos.position;

                if (!pet_1_GO.activeSelf) { pet_1_GO.SetActive(true); }

                cryptActive = false;
                centerOldMan.SetActive(false);
                petOldMan.SetActive(true);

                lockPlayer = true;
                if (!message.show)
                {
                }

                // After 3 seconds the elder's arrow and the guide point at the old man by the pet.
                if (storyTimer > 3f)
                {
                    elderPetArrow.SetActive(true);
                    arrow.SetTarget(petOldMan.transform.position);
                    message.setMessage(languageManager.GetText(78), false, false);
                    MainQuestText.text = languageManager.GetText(505);
                    MainQuestReqText.text = languageManager.GetText(506);
                    storyStep++;
                    storyTimer = 0f;
                }
            }
            else if (storyStep == 88f)
            {

                if (!pet_1_GO.activeSelf) { pet_1_GO.SetActive(true); }
                // Step 88 unlocks the player on every frame until the old man is clicked.
                lockPlayer = false;
                if (!message.show && mouseOverOldMan && Input.GetMouseButtonDown(0))
                {
                    fastTravel.travelEnabled = false;
                    MainQuestText.text = string.Empty;
                    MainQuestReqText.text = string.Empty;
                    // Aiming the guide at the camera's position parks it on the player's view.
                    arrow.SetTarget(Camera.main.transform.position);
                    elderPetArrow.SetActive(false);
                    storyStep++;
                }
            }
            else if (storyStep == 89f)
            {
                lockPlayer = true;
                if (!message.show)
                {
                }

                if (storyTimer > .5f)
                {
                    message.setMessage(languageManager.GetText(79), false, true);
                    storyTimer = 0f;
                    storyStep++;
                }
            }
            else if (storyStep == 90f)
            {
                if (!message.show)
                {
                }

                if (storyTimer > .5f)
                {
                    message.setMessage(languageManager.GetText(80), false, true);
                    storyTimer = 0f;
                    storyStep++;
                }
            }
            else if (storyStep == 91f)
            {
                if (!message.show)
                {
                }

                if (storyTimer > .5f)
                {
                    message.setMessage(languageManager.GetText(81), false, true);
                    storyTimer = 0f;
                    storyStep++;
                }
            }
            else if (storyStep == 92f)
            {
                if (!message.show)
                {
                }

                if (storyTimer > .5f)
                {
                    message.setMessage(languageManager.GetText(82), false, true);
                    storyTimer = 0f;
                    storyStep++;
                }
            }
            else if (storyStep == 93f)
            {
                if (!message.show)
                {
                }

                if (storyTimer > .5f)
                {
                    // Step 93 writes petIntroDone and restores control.
                    if (!File.Exists(persistentDataPath + "/petIntroDone")) { File.Create(persistentDataPath + "/petIntroDone").Dispose(); }
                    lockPlayer = false;
                    cryptActive = true;
                    message.setMessage(languageManager.GetText(83), false, false);
                    storyTimer = 0f;
                    fastTravel.travelEnabled = true;
                    storyStep++;
                }
            }

            //Churchman
            else if (storyStep == 94f)
            {
                // Step 94 waits for the Dungeon_5 and smithDone markers while no churchman marker
                // exists.
                if (File.Exists(persistentDataPath + "/Dungeon_5") && File.Exists(persistentDataPath + "/smithDone") && !File.Exists(persistentDataPath + "/churchman"))
                {
                    cryptActive = false;
                    storyStep++;
                    father.SetActive(true);
                }
            }

            else if (storyStep == 95f)
            {
                if (!message.show)
                {
                }

                // After 3 seconds the churchman appears. The skill shop's upgrade button,
                // description and cost are hidden so the tour can reveal them one by one.
                if (storyTimer > 3f)
                {
                    cryptActive = false;
                    father.SetActive(true);
                    MainQuestText.text = languageManager.GetText(495);
                    MainQuestReqText.text = languageManager.GetText(496);
                    skillUpgradeButton.SetActive(false);
                    skillDiscriper.SetActive(false);
                    skillCost.SetActive(false);
                    message.setMessage(languageManager.GetText(84), false, false);
                    arrow.SetTarget(father.transform.position);
                    churchmanArrow.SetActive(true);
                    cryptActive = false;
                    father.SetActive(true);
                    storyTimer = 0f;
                    storyStep++;
                }
            }
            else if (storyStep == 96f)
            {
                // Clicking the churchman clears the quest text, freezes travel and locks the
                // player.
                if (mouseOverFather && Input.GetMouseButtonDown(0))
                {
                    MainQuestText.text = string.Empty;
                    MainQuestReqText.text = string.Empty;
                    fastTravel.travelEnabled = false;
                    churchmanArrow.SetActive(false);
                    arrow.SetTarget(Camera.main.transform.position);
                    lockPlayer = true;
                    storyStep++;
                }
            }
            else if (storyStep == 97f)
            {
                if (!message.show)
                {
                }

                if (storyTimer > 1f)
                {
                    message.setMessage(languageManager.GetText(85), false, true);
                    storyTimer = 0f;
                    storyStep++;
                }
            }
            else if (storyStep == 98f)
            {
                if (!message.show)
                {
                }

                if (storyTimer > 1f)
                {
                    message.setMessage(languageManager.GetText(86), false, true);
                    storyTimer = 0f;
                    storyStep++;
                }
            }
            else if (storyStep == 99f)
            {
                if (!message.show)
                {
                }

                if (storyTimer > 1f)
                {
                    message.setMessage(languageManager.GetText(87), false, false);
                    characterWindow.buttonIntro = true;
                    handleMenus.closeButtonEnable = false;
                    storyTimer = 0f;
                    storyStep++;
                }
            }
            else if (storyStep == 100f)
            {
                // Step 100 waits for the character window. It then reveals the skills shop and
                // places replacer at replacerPos in local space.
                if (!message.show && characterWindow.charWindowOpen)
                {
                    characterWindow.skillsShopGo.SetActive(true);
                    replacer.transform.localPosition = replacerPos;
                    storyStep++;
                }
            }
            else if (storyStep == 101f)
            {
                if (!message.show)
                {
                }

                if (storyTimer > 1f)
                {
                    // The skills arrow appears after one second and the line after three.
                    skillsArrow.SetActive(true);
                }
                if (storyTimer > 3f)
                {
                    message.setMessage(languageManager.GetText(88), false, true);
                    storyTimer = 0f;
                    storyStep++;
                }
            }

            else if (storyStep == 102f)
            {
                if (!message.show)
                {
                }

                if (storyTimer > 1f)
                {
                    message.setMessage(languageManager.GetText(89), false, true);
                    storyTimer = 0f;
                    storyStep++;
                }
            }
            else if (storyStep == 103f)
            {
                if (!message.show)
                {
                }

                if (storyTimer > 1f)
                {
                    message.setMessage(languageManager.GetText(90), false, false);
                    storyTimer = 0f;
                    skillsArrow.SetActive(false);
                    storyStep++;
                }
            }
            else if (storyStep == 104f)
            {
                if (!message.show)
                {
                }

                if (storyTimer > 1f)
                {
                    // The skill description and its arrow appear at 1 second, and the line at 3
                    // seconds.
                    skillDiscriper.SetActive(true);
                    discriperArrow.SetActive(true);
                }
                if (storyTimer > 3f)
                {
                    message.setMessage(languageManager.GetText(91), false, false);
                    storyTimer = 0f;
                    storyStep++;
                }
            }
            else if (storyStep == 105f)
            {
                if (!message.show)
                {
                }
                // The description arrow is removed after 1 second, if it still exists.
                if (storyTimer > 1f) { if (discriperArrow) { discriperArrow.SetActive(false); } }
                if (storyTimer > 3f)
                {
                    message.setMessage(languageManager.GetText(92), false, true);
                    storyTimer = 0f;
                    storyStep++;
                }
            }
            else if (storyStep == 106f)
            {
                // Step 106 keeps the cost section and its arrow active on every frame until the
                // line plays at 2 seconds.
                if (!skillCost.activeSelf)
                {
                    skillCost.SetActive(true);
                }
                if (!costArrow.activeSelf) { costArrow.SetActive(true); }

                if (!message.show)
                {
                }

                if (storyTimer > 2f)
                {
                    message.setMessage(languageManager.GetText(93), false, false);
                    storyTimer = 0f;
                    storyStep++;
                }
            }
            else if (storyStep == 107f)
            {
                if (!message.show)
                {
                }

                // From 1 second the cost arrow is gone and the upgrade button with its arrow is
                // shown.
                if (storyTimer > 1f)
                {
                    costArrow.SetActive(false);
                    skillUpgradeButton.SetActive(true);
                    upgradeArrow.SetActive(true);
                }

                if (storyTimer > 2f)
                {
                    skillUpgradeButton.SetActive(true);
                    message.setMessage(languageManager.GetText(94), false, true);
                    storyTimer = 0f;
                    storyStep++;

                    //churchmanActive
                    churchmanActive = true;
                }
            }
            else if (storyStep == 108f)
            {
                if (!message.show)
                {
                }
                if (storyTimer > 1f)
                {
                    upgradeArrow.SetActive(false);
                }

                if (storyTimer > 2f)
                {
                    // Step 108 ends the tour. It releases the player, writes the churchman marker
                    // and reveals the father's fast-travel entry with particles.
                    message.setMessage(languageManager.GetText(95), false, false);
                    storyTimer = 0f;
                    lockPlayer = false;
                    handleMenus.closeButtonEnable = true;
                    // The marker is created without an existence check, and File.Create truncates
                    // any file already there.
                    File.Create(persistentDataPath + "/churchman").Dispose();
                    skillUpgradeButton.SetActive(false);
                    fastTravel.fatherGo.SetActive(true);
                    ParticleSystem ps = fastTravel.fatherGo.GetComponentInChildren<ParticleSystem>();
                    var em = ps.emission;
                    em.enabled = true;
                    fastTravel.travelEnabled = true;
                    cryptActive = true;
                    storyStep++;
                }
            }
            else if (storyStep == 109f)
            {
                // Step 109 waits for dungeon 6, the smith, the churchman and no finished arena
                // intro. The timer is not zeroed here, so the arena line plays at once if a second
                // has already passed.
                if (dungeon_6 && smithDone && churchman && !arenaIntro)
                {
                    cryptActive = false;

                    if (storyTimer > 1f)
                    {
                        MainQuestText.text = languageManager.GetText(497);
                        MainQuestReqText.text = languageManager.GetText(498);
                        storyStep = 109.1f;
                        // arenaGuyEnable makes the arena guy available before the player arrives.
                        arenaEntrance.arenaGuyEnable = true;

                        message.setMessage(languageManager.GetText(96), false, false);
                        arrow.SetTarget(arenaEntrance.transform.position);
                    }
                }
            }
            else if (storyStep == 109.1f)
            {
                // The arena arrow is kept active on every frame until the player arrives.
                arenaArrow.SetActive(true);

                // Arrival is measured from the main camera's position, within 2 units of the
                // entrance in 2D.
                if (Vector2.Distance(Camera.main.transform.position, arenaEntrance.transform.position) < 2f)
                {
                    fastTravel.travelEnabled = false;
                    MainQuestText.text = string.Empty;
                    MainQuestReqText.text = string.Empty;
                    storyTimer = 0f;
                    // Setting the walk target to the camera's own position stops the player where
                    // they are.
                    playerMenu.mouseClickPos = Camera.main.transform.position;
                    lockPlayer = true;
                    characterWindow.charButtonActive = false;
                    AudioSource.PlayClipAtPoint(pssstClip, Camera.main.transform.position, 1f);
                    storyStep = 109.2f;
                }
            }
            else if (storyStep == 109.2f)
            {
                if (!message.show)
                {
                }

                if (storyTimer > 1f)
                {
                    message.setMessage(languageManager.GetText(97), false, true);
                    storyTimer = 0f;
                    storyStep = 109.3f;
                    arrow.SetTarget(Camera.main.transform.position);
                    arenaArrow.SetActive(false);
                    // The main theme stops with the greeting, and the arena guy's theme starts on
                    // the next sub-step.
                    mainTheme.SetActive(false);
                }
            }
            else if (storyStep == 109.3f)
            {
                if (!message.show)
                {
                }

                if (storyTimer > 1f)
                {
                    arenaGuyTheme.SetActive(true);
                    message.setMessage(languageManager.GetText(98), false, false);
                    storyTimer = 0f;
                    storyStep = 109.4f;
                }
            }

            else if (storyStep == 109.4f)
            {
                if (!message.show)
                {
                }
                if (storyTimer > .5f)
                {
                    // The player is walked to the arena guy's talk spot. The sub-steps
                    // 109.51–109.57 that follow are all assigned as literals.
                    playerMenu.mouseClickPos = arenaGuyTalkPos.position;
                    storyTimer = 0f;
                    storyStep = 109.51f;
                }
            }
            else if (storyStep == 109.51f)
            {
                if (!message.show)
                {
                }
                if (storyTimer > 2f)
                {
                    message.setMessage(languageManager.GetText(99), false, true);
                    storyTimer = 0f;
                    storyStep = 109.52f;
                }
            }

            else if (storyStep == 109.52f)
            {
                if (!message.show)
                {
                }
                if (storyTimer > 1f)
                {
                    message.setMessage(languageManager.GetText(100), false, true);
                    storyTimer = 0f;
                    storyStep = 109.53f;
                }
            }
            else if (storyStep == 109.53f)
            {
                if (!message.show)
                {
                }
                if (storyTimer > 1f)
                {
                    message.setMessage(languageManager.GetText(101), false, true);
                    storyTimer = 0f;
                    storyStep = 109.54f;
                }
            }
            else if (storyStep == 109.54f)
            {
                if (!message.show)
                {
                }

                if (storyTimer > 1f)
                {
                    message.setMessage(languageManager.GetText(102), false, true);
                    arenaDoorArrow.SetActive(true);
                    // arenaEnable opens the arena door with its arrow as the last instruction
                    // plays.
                    arenaEntrance.arenaEnable = true;
                    storyTimer = 0f;
                    storyStep = 109.55f;
                }
            }

            else if (storyStep == 109.55f)
            {
                if (!message.show)
                {
                }

                if (storyTimer > 1f)
                {
                    message.setMessage(languageManager.GetText(549), false, false);
                    storyTimer = 0f;
                    storyStep = 109.56f;
                    lockPlayer = false;
                }
            }
            else if(storyStep ==109.56f)
            {
                // Step 109.56 waits for arenaEntrance.open, then zeroes the timer for the closing
                // line.
                if(arenaEntrance.open)
                {
                    storyStep = 109.57f;
                    storyTimer = 0f;
                }
            }

            else if (storyStep == 109.57f)
            {
                if (!message.show)
                {
                }

                if (storyTimer > 1f)
                {
                        message.setMessage(languageManager.GetText(103), false, false);
                  
                    storyTimer = 0f;
                    storyStep = 109.9f;
                    lockPlayer = false;
                    // The closing step writes arenaIntroDone and reveals the arena's fast-travel
                    // entry.
                    if (!File.Exists(persistentDataPath + "/arenaIntroDone")) { File.Create(persistentDataPath + "/arenaIntroDone").Dispose(); }
                    characterWindow.charButtonActive = true;
                    fastTravel.travelEnabled = true;
                    fastTravel.arenaGo.SetActive(true);
                    ParticleSystem ps = fastTravel.arenaGo.GetComponentInChildren<ParticleSystem>();
                    var em = ps.emission;
                    em.enabled = true;

                }
            }

            else if (storyStep == 109.9f)
            {
                // Step 109.9 sets the general quest text for one frame before waiting in 109.91.
                storyStep = 109.91f;
                MainQuestText.text = languageManager.GetText(371);
                MainQuestReqText.text = languageManager.GetText(372);
            }
            else if (storyStep == 109.91f)
            {
                // Step 109.91 waits for the occtoKilled marker. Meanwhile old-man clicks give one
                // of three random lines, handled near the end of the method.
                if(File.Exists(persistentDataPath + "/occtoKilled"))
                {
                    storyStep = 110f;
                }
            }

            //Priest
            else if (storyStep == 110f)
            {
                if (!message.show)
                {
                }
                if (storyTimer > 3f)
                {
                    // Step 110 calls the player back to the elder 3 seconds after it begins.
                    arrow.SetTarget(oldManTrans.position);
                    elderArrow.SetActive(true);
                    storyTimer = 0f;
                    cryptActive = false;
                    storyStep++;
                    message.setMessage(languageManager.GetText(104), false, false);

                    MainQuestText.text = languageManager.GetText(502);
                    MainQuestReqText.text = languageManager.GetText(503);

                }
            }

            else if (storyStep == 111f)
            {
                // Step 111 waits for a click on the old man while no message is showing.
                if (!message.show && mouseOverOldMan && Input.GetMouseButtonDown(0))
                {
                    storyStep++;
                    lockPlayer = true;
                    elderArrow.SetActive(false);
                }
            }
            else if (storyStep == 112f)
            {
                if (!message.show)
                {
                }

                if (storyTimer > 1f)
                {
                    message.setMessage(languageManager.GetText(105), false, true);
                    storyTimer = 0f;
                    storyStep++;
                }
            }

            else if (storyStep == 113f)
            {
                if (!message.show)
                {
                }
                if (storyTimer > 1f)
                {
                    message.setMessage(languageManager.GetText(106), false, true);
                    storyTimer = 0f;
                    storyStep++;
                }
            }

            else if (storyStep == 114f)
            {
                if (!message.show)
                {
                }
                if (storyTimer > 1f)
                {
                    message.setMessage(languageManager.GetText(107), false, true);
                    storyTimer = 0f;
                    storyStep++;
                }
            }

            else if (storyStep == 115f)
            {
                if (!message.show)
                {
                }

                if (storyTimer > 1f)
                {
                    message.setMessage(languageManager.GetText(108), false, true);
                    storyTimer = 0f;
                    storyStep++;
                }
            }
            else if (storyStep == 116f)
            {
                if (!message.show)
                {
                }

                if (storyTimer > 1f)
                {
                    message.setMessage(languageManager.GetText(109), false, true);
                    storyTimer = 0f;
                    storyStep++;
                    // The crypt is reactivated on the second-to-last line, before the player is
                    // released on the next step.
                    cryptActive = true;
                }
            }
            else if (storyStep == 117f)
            {
                if (!message.show)
                {
                }

                if (storyTimer > 1f)
                {
                    message.setMessage(languageManager.GetText(110), false, false);
                    storyTimer = 0f;
                    storyStep++;
                    lockPlayer = false;
                    // bookFound is written as the player is released.
                    if (!File.Exists(persistentDataPath + "/bookFound")) { File.Create(persistentDataPath + "/bookFound").Dispose(); }
                }
            }

            else if (storyStep == 118f)
            {
                // The quest text depends on progress. With no dungeon 10, no bankGuy and the bank
                // intro not yet started, it is 509/510. With no dungeon 10 and bankGuy set, it is
                // 395/396. If neither case applies, the previous text stays.
                if (!dungeon_10 && !bankGuy && bankGuyIntro == 0f && languageManager)
                {
                    MainQuestText.text = languageManager.GetText(509);
                    MainQuestReqText.text = languageManager.GetText(510);
                }

                if (!dungeon_10 && bankGuy && languageManager)
                {
                    MainQuestText.text = languageManager.GetText(395);
                    MainQuestReqText.text = languageManager.GetText(396);
                }

                // Once dungeon_10 is set, the quest text is cleared and the old man moves to the
                // pet spot.
                if (dungeon_10)
                {
                    if (languageManager)
                    {
                        MainQuestText.text = string.Empty;
                        MainQuestReqText.text = string.Empty;
                    }
                    storyStep++;
                    centerOldMan.SetActive(false);
                    petOldMan.SetActive(true);
                    cryptActive = false;
                }
                else if (mouseOverOldMan && Input.GetMouseButtonDown(0) && !message.show)
                {
                    message.setMessage(languageManager.GetText(111), false, false);
                }
            }

            else if (storyStep == 119f)
            {
                if (!message.show)
                {
                }

                // Both checks use the same 3-second threshold, so the arrow and the line always
                // fire in the same frame.
                if (storyTimer > 3f)
                {
                    arrow.SetTarget(petOldMan.transform.position);
                    elderPetArrow.SetActive(true);
                }

                if (storyTimer > 3f)
                {
                    storyTimer = 0f;
                    storyStep++;
                    message.setMessage(languageManager.GetText(112), false, false);
                }
            }

            else if (storyStep == 120f)
            {
                // Step 120 rewrites the quest text on every frame, whether or not a message is
                // open.
                if (languageManager)
                {
                    MainQuestText.text = languageManager.GetText(397);
                    MainQuestReqText.text = languageManager.GetText(398);
                }

                if (!message.show && mouseOverOldMan && Input.GetMouseButtonDown(0))
                {
                    MainQuestText.text = string.Empty;
                    MainQuestReqText.text = string.Empty;
                    fastTravel.travelEnabled = false;
                    storyStep++;
                    // The click sends the player walking to the stable. Step 121 then re-pins that
                    // target every frame.
                    playerMenu.mouseClickPos = stablePos.position;
                    arrow.SetTarget(Camera.main.transform.position);
                    elderPetArrow.SetActive(false);
                    lockPlayer = true;
                }
            }
            else if (storyStep == 121f)
            {
                playerMenu.mouseClickPos = stablePos.position;
                if (!message.show)
                {
                }

                if (storyTimer > 1f)
                {
                    storyTimer = 0f;
                    storyStep++;
                    message.setMessage(languageManager.GetText(113), false, true);
                }

            }

            else if (storyStep == 122f)
            {
                if (!message.show)
                {
                }

                if (storyTimer > 1f)
                {
                    storyTimer = 0f;
                    storyStep++;
                    message.setMessage(languageManager.GetText(114), false, true);
                }

            }

            else if (storyStep == 123f)
            {
                if (!message.show)
                {
                }

                if (storyTimer > 1f)
                {
                    storyTimer = 0f;
                    storyStep++;
                    message.setMessage(languageManager.GetText(115), false, true);
                }

            }

            else if (storyStep == 124f)
            {
                if (!message.show)
                {
                }

                if (storyTimer > 1f)
                {
                    storyTimer = 0f;
                    storyStep++;
                    message.setMessage(languageManager.GetText(116), false, true);
                }

            }

            else if (storyStep == 125f)
            {
                if (!message.show)
                {
                }

                if (storyTimer > 1f)
                {
                    storyTimer = 0f;
                    storyStep++;
                    message.setMessage(languageManager.GetText(117), false, false);
                }

            }

            else if (storyStep == 126f)
            {
                if (!message.show)
                {
                }

                if (storyTimer > 1.5f)
                {
                    storyTimer = 0f;
                    storyStep++;
                    message.setMessage(languageManager.GetText(118), false, true);
                }

            }

            else if (storyStep == 127f)
            {
                if (!message.show)
                {
                }

                if (storyTimer > 1f)
                {
                    storyTimer = 0f;
                    storyStep++;
                    message.setMessage(languageManager.GetText(119), false, true);
                }

            }

            else if (storyStep == 128f)
            {
                if (!message.show)
                {
                }

                if (storyTimer > 1f)
                {
                    storyTimer = 0f;
                    storyStep++;
                    // The line is text 120 either way. Only the third flag differs, depending on
                    // whether the player holds a cookie.
                    if (globalControll.cookies < 1)
                    {
                        message.setMessage(languageManager.GetText(120), false, true);
                    }
                    else
                    {
                        message.setMessage(languageManager.GetText(120), false, false);
                    }
                }

            }

            else if (storyStep == 129f)
            {
                // Without globalControll the cookie check is skipped and the story moves straight
                // to 130.
                if (globalControll)
                {
                    // With no cookie, the conversation ends after a second. The player is released
                    // and oldBookStory is written before the journey quest at 130.
                    if (globalControll.cookies < 1)
                    {
                        if (!message.show)
                        {
                        }

                        if (storyTimer > 1f)
                        {
                            storyTimer = 0f;
                            storyStep++;
                            message.setMessage(languageManager.GetText(121), false, false);
                            cryptActive = true;
                            lockPlayer = false;
                            fastTravel.travelEnabled = true;
                            if (!File.Exists(persistentDataPath + "/oldBookStory")) { File.Create(persistentDataPath + "/oldBookStory").Dispose(); }
                        }

                    }
                    else
                    {
                        // With a cookie, the marker is written and the story jumps past 130 to
                        // 130.1, so the cookie quest text is not set here.
                        if (!File.Exists(persistentDataPath + "/oldBookStory")) { File.Create(persistentDataPath + "/oldBookStory").Dispose(); }
                        storyStep = 130.1f;
                    }
                }
                else
                {
                    storyStep++;
                }

            }

            //Journey to stable
            else if (storyStep == 130f)
            {
                // Step 130 picks the quest text by cookie count and points the guide at the old
                // man only when a cookie is held. It always moves to 130.1 in the same frame.
                if (globalControll.cookies > 0)
                {
                    MainQuestText.text = languageManager.GetText(511);
                    MainQuestReqText.text = languageManager.GetText(512);
                    arrow.SetTarget(petOldMan.transform.position);
                    elderPetArrow.SetActive(true);
                }
                else
                {
                    MainQuestText.text = languageManager.GetText(513);
                    MainQuestReqText.text = languageManager.GetText(514);
                }

                storyStep = 130.1f;
            }

            else if (storyStep == 130.1f)
            {
                // Step 130.1 swaps the old man to the pet spot every frame. Without a cookie it
                // waits here until one appears.
                if (globalControll)
                {
                    centerOldMan.SetActive(false);
                    petOldMan.SetActive(true);
                    if (globalControll.cookies > 0)
                    {
                        // If something else already locked the player, the stable trip starts
                        // without waiting for a click.
                        if (lockPlayer)
                        {
                            storyStep = 131f;
                        }
                        else if (!lockPlayer)
                        {
                            if (mouseOverOldMan && Input.GetMouseButtonDown(0))
                            {
                                arrow.SetTarget(Camera.main.transform.position);
                                elderPetArrow.SetActive(false);
                                fastTravel.travelEnabled = false;
                                storyStep = 131f;
                            }
                        }
                    }
                }
            }
            else if (storyStep == 131f)
            {
                // Step 131 pins the walk target at the stable and locks the player.
                playerMenu.mouseClickPos = stablePos.position;
                lockPlayer = true;
                cryptActive = false;

                if (!message.show)
                {
                }


                if (storyTimer > 1f)
                {
                    message.setMessage(languageManager.GetText(122), false, false);
                    storyTimer = 0f;
                    storyStep++;
                }
            }

            else if (storyStep == 132f)
            {
                if (!message.show)
                {
                }

                if (storyTimer > 1f)
                {
                    // The cookie sprite is shown for two seconds before the pet jumps.
                    pet_1_coockie.SetActive(true);
                    storyTimer = 0f;
                    storyStep++;
                }
            }

            else if (storyStep == 133f)
            {
                if (!message.show)
                {
                }

                if (storyTimer > 2f)
                {
                    pet_1_coockie.SetActive(false);
                    // Jump is set at the start of step 134 and cleared a tenth of a second into
                    // it, which triggers a single jump.
                    pet_1_animator.SetBool("Jump", true);
                    storyTimer = 0f;
                    storyStep++;
                }
            }

            else if (storyStep == 134f)
            {
                if (!message.show)
                {
                }

                if (storyTimer > .1f)
                {
                    pet_1_animator.SetBool("Jump", false);
                }

                if (storyTimer > 2f)
                {
                    message.setMessage(languageManager.GetText(123), false, true);
                    storyTimer = 0f;
                    storyStep++;
                }
            }

            else if (storyStep == 135f)
            {
                if (!message.show)
                {
                }

                if (storyTimer > 1f)
                {
                    message.setMessage(languageManager.GetText(124), false, false);
                    storyTimer = 0f;

                    storyStep++;
                }
            }

            else if (storyStep == 136f)
            {
                if (!message.show)
                {
                }

                if (storyTimer > 1f)
                {
                    // newSkill opens the skill roll, which steps 137 and 138 drive by calling
                    // RandomSkill on every frame.
                    pet_1.newSkill = true;
                    storyTimer = 0f;
                    storyStep++;
                }
            }
            else if (storyStep == 137f)
            {
                //show skill
                pet_1.RandomSkill();


                if (!message.show)
                {
                }

                if (storyTimer > 1f)
                {
                    petArrow.SetActive(true);
                }

                // While step 137 is calling RandomSkill each frame, the pet arrow appears at 1
                // second and the line at 1.2 seconds.
                if (storyTimer > 1.2f)
                {
                    message.setMessage(languageManager.GetText(125), false, false);
                    storyTimer = 0f;
                    storyStep++;
                }
            }

            else if (storyStep == 138f)
            {
                //show skill
                pet_1.RandomSkill();

                // Step 138 advances once the pet reports the new skill as taken, then shows "+1"
                // in the level text.
                if (!pet_1.newSkill)
                {
                    petArrow.SetActive(false);
                    pet_1.petLevelText.enabled = true;
                    pet_1.petLevelText.text = "+1";
                    storyTimer = 0f;
                    storyStep++;
                }
            }

            else if (storyStep == 139f)
            {
                if (!message.show)
                {
                }

                if (storyTimer > 1f)
                {
                    // Same six type texts as the arena pet's step 15. A type outside them shows
                    // nothing but still advances.
                    if (pet_1.type == Pet.TYPE.agility)
                    {
                        message.setMessage(languageManager.GetText(126), false, true);
                    }

                    else if (pet_1.type == Pet.TYPE.animals)
                    {
                        message.setMessage(languageManager.GetText(127), false, true);
                    }

                    else if (pet_1.type == Pet.TYPE.damage)
                    {
                        message.setMessage(languageManager.GetText(128), false, true);
                    }

                    else if (pet_1.type == Pet.TYPE.health)
                    {
                        message.setMessage(languageManager.GetText(129), false, true);
                    }

                    else if (pet_1.type == Pet.TYPE.human)
                    {
                        message.setMessage(languageManager.GetText(130), false, true);
                    }

                    else if (pet_1.type == Pet.TYPE.monster)
                    {
                        message.setMessage(languageManager.GetText(131), false, true);
                    }

                    storyTimer = 0f;

                    storyStep++;
                }
            }

            else if (storyStep == 140f)
            {
                if (!message.show)
                {
                }

                if (storyTimer > 1f)
                {
                    // The pet info panel is shown with an empty message, so the step waits for
                    // that empty message to be dismissed.
                    petInfoGo.SetActive(true);
                    message.setMessage(string.Empty, false, true);
                    storyTimer = 0f;
                    storyStep++;
                }
            }

            else if (storyStep == 141f)
            {
                if (!message.show)
                {
                }

                if (storyTimer > 1f)
                {
                    petInfoGo.SetActive(false);
                    message.setMessage(languageManager.GetText(132), false, true);
                    storyTimer = 0f;
                    storyStep++;
                }
            }

            else if (storyStep == 142f)
            {
                if (!message.show)
                {
                }

                if (storyTimer > 1f)
                {
                    message.setMessage(languageManager.GetText(133), false, true);
                    storyTimer = 0f;
                    storyStep++;
                    // pet_1_set is raised on the last explanation line.
                    globalControll.pet_1_set = true;
                }
            }

            else if (storyStep == 143f)
            {
                if (!message.show)
                {
                }

                if (storyTimer > 4f)
                {
                    // Step 143 finishes the first pet. It writes petDone, shows the upgrade panel
                    // and makes the pet follow, with followPetNumber set to 1.
                    petUpgradeArrow.SetActive(false);
                    message.setMessage(languageManager.GetText(134), false, false);
                    if (!File.Exists(persistentDataPath + "/petDone")) { File.Create(persistentDataPath + "/petDone").Dispose(); }
                    petUpgrade.SetActive(true);
                    firstPet.followPlayer = true;
                    pet_1.followPlayer = true;
                    globalControll.followPetNumber = 1;
                    // followingPet is only written when absent, storing the current follower
                    // number (1 here). The arena pet's step 20 overwrites it only once it exists.
                    if (!File.Exists(persistentDataPath + "/followingPet"))
                    {
                        BinaryFormatter fuckFormatter = new BinaryFormatter();
                        FileStream fuckFile = File.Create(persistentDataPath + "/followingPet");
                        fuckFormatter.Serialize(fuckFile, globalControll.followPetNumber);
                        fuckFile.Close();
                    }

                    // The cookie is spent at the very end, after the pet is set up.
                    if (globalControll) { globalControll.cookies -= 1; }
                    fastTravel.travelEnabled = true;
                    lockPlayer = false;
                    cryptActive = true;
                    storyTimer = 0f;
                    storyStep++;
                }
            }

            else if (storyStep == 144f)
            {
                if (!message.show && languageManager)
                {
                    // Until the FatKilled marker exists, the quest text reflects the rune markers.
                    // Once it exists, exitDungeon is raised and the story moves to 145.
                    if (!File.Exists(persistentDataPath + "/FatKilled"))
                    {
                        // Each combination of rune markers selects a requirement text: none found
                        // shows 400, one found shows 401, two found show 402, all three show 403
                        // and 404.
                        if (!File.Exists(persistentDataPath + "/Rune_1") && !File.Exists(persistentDataPath + "/Rune_2") && !File.Exists(persistentDataPath + "/Rune_3"))
                        {
                            if (languageManager)
                            {
                                MainQuestText.text = languageManager.GetText(399);
                                MainQuestReqText.text = languageManager.GetText(400);
                            }

                        }
                        else if (File.Exists(persistentDataPath + "/Rune_1") && !File.Exists(persistentDataPath + "/Rune_2") && !File.Exists(persistentDataPath + "/Rune_3"))
                        {
                            if (languageManager)
                            {
                                MainQuestText.text = languageManager.GetText(399);
                                MainQuestReqText.text = languageManager.GetText(401);
                            }

                        }
                        else if (File.Exists(persistentDataPath + "/Rune_1") && !File.Exists(persistentDataPath + "/Rune_2") && File.Exists(persistentDataPath + "/Rune_3"))
                        {
                            if (languageManager)
                            {
                                MainQuestText.text = languageManager.GetText(399);
                                MainQuestReqText.text = languageManager.GetText(402);
                            }

                        }
                        else if (File.Exists(persistentDataPath + "/Rune_1") && File.Exists(persistentDataPath + "/Rune_2") && !File.Exists(persistentDataPath + "/Rune_3"))
                        {
                            if (languageManager)
                            {
                                MainQuestText.text = languageManager.GetText(399);
                                MainQuestReqText.text = languageManager.GetText(402);
                            }

                        }
                        else if (!File.Exists(persistentDataPath + "/Rune_1") && File.Exists(persistentDataPath + "/Rune_2") && !File.Exists(persistentDataPath + "/Rune_3"))
                        {
                            if (languageManager)
                            {
                                MainQuestText.text = languageManager.GetText(399);
                                MainQuestReqText.text = languageManager.GetText(401);
                            }

                        }
                        else if (!File.Exists(persistentDataPath + "/Rune_1") && File.Exists(persistentDataPath + "/Rune_2") && File.Exists(persistentDataPath + "/Rune_3"))
                        {
                            if (languageManager)
                            {
                                MainQuestText.text = languageManager.GetText(399);
                                MainQuestReqText.text = languageManager.GetText(402);
                            }

                        }
                        else if (!File.Exists(persistentDataPath + "/Rune_1") && !File.Exists(persistentDataPath + "/Rune_2") && File.Exists(persistentDataPath + "/Rune_3"))
                        {
                            if (languageManager)
                            {
                                MainQuestText.text = languageManager.GetText(399);
                                MainQuestReqText.text = languageManager.GetText(401);
                            }

                        }
                        else if (File.Exists(persistentDataPath + "/Rune_1") && File.Exists(persistentDataPath + "/Rune_2") && File.Exists(persistentDataPath + "/Rune_3"))
                        {
                            if (languageManager)
                            {
                                MainQuestText.text = languageManager.GetText(403);
                                MainQuestReqText.text = languageManager.GetText(404);
                            }

                        }
                    }
                    else
                    {
                        globalControll.exitDungeon = true;
                        storyStep = 145f;
                    }
                }

                if (mouseOverOldMan && Input.GetMouseButtonDown(0) && !message.show)
                {
                    message.setMessage(languageManager.GetText(134), false, false);
                }
            }

            //enter drawers (swamp fail)
            else if (storyStep == 145f)
            {
                // Step 145 runs only while swampAttackDone is absent. It clears the village, moves
                // the first pet to its exit point, places the player at the exit and hides every
                // shop and service.
                if (!File.Exists(persistentDataPath + "/swampAttackDone"))
                {
                    villageGuards.SetActive(false);
                    guard.gameObject.SetActive(false);
                    globalControll.exitDungeon = true;
                    pet_1.upgradeUIEnabled = false;
                    pet_1.upgradeButton.SetActive(true);
                    pet_1.skillImage.SetActive(true);
                    pet_1.transform.position = pet_1.exitDungeonPosTrans.position;
                    // The fader speed is reset to 1 for the swamp sequence's fades.
                    fader.speed = 1f;
                    playerMenu.mouseClickPos = exitPos.position;
                    playerMenu.transform.position = exitPos.position;
                    lockPlayer = true;
                    cryptActive = false;
                    mainTheme.SetActive(false);
                    arenaEntrance.arenaGuyEnable = false;
                    arenaEntrance.arenaEnable = false;
                    smithGo.SetActive(false);
                    father.SetActive(false);
                    shopGo.SetActive(false);
                    loginGo.SetActive(false);
                    storyStep++;
                }
            }

            else if (storyStep == 146f)
            {
                // Step 146 repeats the placement and lock for one frame.
                playerMenu.mouseClickPos = exitPos.position;
                playerMenu.transform.position = exitPos.position;
                lockPlayer = true;
                cryptActive = false;
                mainTheme.SetActive(false);

                storyStep++;
            }

            //Swamp attack
            else if (storyStep == 147f)
            {
                // Step 147 hides the village UI and starts the first part of the attack every
                // frame. The attack proper begins after 7 seconds.
                cryptActive = false;
                afterCrackGuards.SetActive(false);
                fastTravel.travelEnabled = false;
                uiQuests[0].gameObject.SetActive(false);
                uiQuests[1].gameObject.SetActive(false);
                uiQuests[2].gameObject.SetActive(false);
                characterWindow.charButtonActive = false;
                swampAttackPart_1.SetActive(true);

                if (storyTimer > 7f)
                {
                    // The bank intro is switched off again so it cannot interrupt the cutscene.
                    handleMenus.bankGuyEnabled = false;
                    swampAttack.SetActive(true);
                    if (languageManager) { message.setMessage(languageManager.GetText(135), false, false); }
                    storyTimer = 0f;

                    storyStep++;
                }
            }

            else if (storyStep == 148f)
            {
                if (!message.show)
                {
                }

                if (storyTimer > 1f)
                {
                    // Step 148 fades to black. Only when the fader is fully opaque does it swap to
                    // the event camera.
                    fader.text.text = string.Empty;
                    fader.fadeIn = false;
                    if (fader.faderColor.a >= 1f)
                    {
                        MainCamGO.SetActive(false);
                        MainCamGO.transform.tag = "Untagged";
                        EventCam.SetActive(true);
                        // Moving the MainCamera tag makes Camera.main return the event camera,
                        // which later calls use for positions and sounds.
                        EventCam.transform.tag = "MainCamera";
                        storyTimer = 0f;
                        storyStep++;
                    }
                }
            }

            else if (storyStep == 149f)
            {
                // The five monsters appear at 6, 8.4, 10, 14 and 15.2 seconds. Each is guarded
                // against a missing object.
                if (storyTimer > 6f)
                {
                    if (swampMonster_1) { swampMonster_1.SetActive(true); }
                }
                if (storyTimer > 8.4f)
                {
                    if (swampMonster_2) { swampMonster_2.SetActive(true); }
                }
                if (storyTimer > 10f)
                {
                    if (swampMonster_3) { swampMonster_3.SetActive(true); }
                }
                if (storyTimer > 15.2)
                {
                    if (swampMonster_4) { swampMonster_4.SetActive(true); }
                }
                if (storyTimer > 14f)
                {
                    if (swampMonster_5) { swampMonster_5.SetActive(true); }
                }

                if (storyTimer > 22f)
                {
                    storyTimer = 0f;
                    // At 22 seconds the main camera and its tag are restored.
                    MainCamGO.SetActive(true);
                    EventCam.SetActive(false);
                    MainCamGO.transform.tag = "MainCamera";
                    EventCam.transform.tag = "Untagged";
                    storyStep++;
                }
            }
            else if (storyStep == 150f)
            {
                if (!message.show)
                {
                }

                // After 3 seconds the scene switches to the second attack part and a fade-in
                // starts. The step advances once the fader reaches full transparency.
                if (storyTimer > 3f)
                {
                    swampAttackPart_1.SetActive(false);
                    swampAttackPart_2.SetActive(true);
                    swampGuard.SetActive(true);
                    priestPos.gameObject.SetActive(false);
                    villageGuards.SetActive(false);
                    fader.text.text = string.Empty;
                    fader.fadeIn = true;
                    fader.text.enabled = false;
                    if (fader.faderColor.a <= 0f)
                    {
                        storyStep++;
                    }
                }
            }

            else if (storyStep == 151f)
            {
                // The fader text is cleared and hidden on every frame of step 151.
                fader.text.text = string.Empty;
                fader.text.enabled = false;
                if (!message.show)
                {
                }

                if (storyTimer > 1f)
                {
                    swampGuardArrow.SetActive(true);
                    // The priest is hidden only when languageManager exists, together with the
                    // line.
                    if (languageManager) { priest.SetActive(false); message.setMessage(languageManager.GetText(136), false, true); }
                    storyTimer = 0f;
                    storyStep++;
                }
            }
            else if (storyStep == 152f)
            {
                if (storyTimer > 1f)
                {
                    fader.text.enabled = true;
                    lockPlayer = false;
                    // With no volume given, PlayClipAtPoint plays at full volume.
                    AudioSource.PlayClipAtPoint(fairySound, Camera.main.transform.position);
                    if (languageManager) { message.setMessage(languageManager.GetText(415), false, false); }
                    storyTimer = 0f; 
                    arrow.SetTarget(swampGuard.transform.position);
                    storyStep++;
                }
            }
            else if (storyStep == 153f)
            {
                if (!message.show)
                {
                    if (languageManager)
                    {
                        MainQuestText.text = languageManager.GetText(410);
                        MainQuestReqText.text = languageManager.GetText(411);
                        // Step 153 sets the objective once languageManager is present and no
                        // message is open, then waits in 153.1.
                        storyStep = 153.1f;
                    }
                }
            }
            else if (storyStep == 153.1f)
            {
                // Clicking the swamp guard clears the objective and parks the guide for his three
                // lines.
                if (mouseOverSwampGuard && Input.GetMouseButtonDown(0))
                {
                    MainQuestText.text = string.Empty;
                    MainQuestReqText.text = string.Empty;
                    arrow.SetTarget(arrow.transform.position);
                    swampGuardArrow.SetActive(false);
                    lockPlayer = true;
                    storyStep = 154f;
                }
            }
            else if (storyStep == 154f)
            {
                if (storyTimer > 1f)
                {
                    if (languageManager) { message.setMessage(languageManager.GetText(412), false, true); }
                    storyTimer = 0f;
                    storyStep++;
                }
            }
            else if (storyStep == 155f)
            {
                if (storyTimer > 1f)
                {
                    if (languageManager) { message.setMessage(languageManager.GetText(413), false, true); }
                    storyTimer = 0f;
                    storyStep++;
                }
            }
            else if (storyStep == 156f)
            {
                if (storyTimer > 1f)
                {
                    if (languageManager) { message.setMessage(languageManager.GetText(414), false, false); }
                    storyTimer = 0f;
                    // After the guard's last line the guide points at the cannon and the player is
                    // released.
                    arrow.SetTarget(cannon.transform.position);
                    swampCannonArrow.SetActive(true);
                    lockPlayer = false;
                    storyStep++;
                }
            }
            else if (storyStep == 157f)
            {
                if (!message.show)
                {
                    if (languageManager)
                    {
                        MainQuestText.text = languageManager.GetText(416);
                        MainQuestReqText.text = languageManager.GetText(417);
                    }
                }
                // Clicking the cannon while no message is open starts the firing sequence.
                if (mouseOverCannon && Input.GetMouseButtonDown(0) && !message.show)
                {
                    MainQuestText.text = string.Empty;
                    MainQuestReqText.text = string.Empty;
                    swampCannonArrow.SetActive(false);
                    lockPlayer = true;
                    arrow.SetTarget(arrow.transform.position);
                    storyStep++;
                }
            }
            else if (storyStep == 158f)
            {
                if (storyTimer > 1f)
                {
                    arrow.SetTarget(arrow.transform.position);
                    // Without languageManager a fixed fallback line is used. showDevice is raised
                    // for the message shown here.
                    if (languageManager) {message.setMessage(languageManager.GetText(418), false, false); }
                    else { message.setMessage("TURN DEVICE!", false, false); }
                    storyStep++;
                    message.showDevice = true;
                    storyTimer = 0f;
                }
            }

            else if (storyStep == 159f)
            {
                // Step 159 switches to the swamp camera. It copies the main camera's size,
                // position and rotation first so the switch is seamless. The main camera's Camera
                // and AudioListener are turned off so only the swamp camera renders and listens.
                if (!message.show && storyTimer > 1f)
                {
                    swampCamGO.SetActive(true);
                    message.showDevice = false;
                    MainCamGO.transform.tag = "Untagged";
                    swampCamGO.transform.tag = "MainCamera";
                    swampCam.orthographicSize = MainCamGO.GetComponent<Camera>().orthographicSize;
                    swampCam.transform.position = MainCamGO.transform.position;
                    swampCam.transform.rotation = MainCamGO.transform.rotation;
                    MainCamGO.GetComponent<AudioListener>().enabled = false;
                    MainCamGO.GetComponent<Camera>().enabled = false;

                    storyTimer = 0f;
                    storyStep++;
                }
            }

            else if(storyStep==160f)
            {
                // Lerp with a factor of 2·deltaTime closes about the same share of the remaining
                // gap each second, whatever the frame rate. The camera slows as it nears its
                // target.
                swampCam.transform.position = Vector3.Lerp(swampCam.transform.position,swampCamTarget.transform.position, 2f * Time.deltaTime);
                swampCam.transform.rotation = Quaternion.Lerp(swampCam.transform.rotation, swampCamTarget.rotation, 2f * Time.deltaTime);
                // The size approaches 10 more slowly (0.6 per second). Starting from 4.6 the gap
                // of 5.4 shrinks as e^(−0.6t), so reaching the 9.95 threshold (gap 0.05) takes
                // about 7.8 seconds.
                swampCam.orthographicSize = Mathf.Lerp(swampCam.orthographicSize, 10f, 0.6f * Time.deltaTime);

                // The step ends only when both the position is within 0.1 and the size has reached
                // 9.95. A lerp towards 10 never overshoots, so it is that threshold that ends the
                // step.
                if (Vector2.Distance(swampCam.transform.position, swampCamTarget.position) < 0.1f && swampCam.orthographicSize >= 9.95f)
                {                   
                    storyStep++;
                }
            }

            else if(storyStep==161f)
            {
                if(storyTimer>1f)
                {
                    // After a second the player is placed at the firing position, and
                    // closeSwampMessage is cleared.
                    playerMenu.mouseClickPos = playerSwampFirePos.position;
                    playerMenu.transform.position = playerSwampFirePos.position;
                    closeSwampMessage = false;

                    storyStep++;
                }
            }

            else if(storyStep==162f)
            {
                // Step 162 closes any open message on every frame, then brings up the aiming UI
                // after a second and starts the aim marker moving on x.
                message.CloseMessage();
                if (storyTimer>1f)
                {
                    aimingGO.SetActive(true);
                    aimTarget.moveX = true;
                    storyTimer = 0f;
                    storyStep++;
                }
            }

            else if(storyStep==163f)
            {
                // Step 163 shows the timer. Once swampCounter's time has run out, the timer slides
                // off towards x = 500 and the spawned monsters are counted.
                if (storyTimer > 1f)
                {
                    if (!swampTimerGO.activeSelf) { swampTimerGO.SetActive(true); }

                    if (swampCounter.time <= 0f && swampCounter.time <= 0f)
                    {
                        swampTimerGO.transform.localPosition = Vector2.Lerp(swampTimerGO.transform.localPosition, new Vector2(500f, swampTimerGO.transform.localPosition.y), 0.3f * Time.deltaTime);

                        //check for small complete
                        int allDead = 0;
                        // allDead can equal Count only after the last monster in the list has been
                        // checked and all were dead. An empty list never runs the loop, so it
                        // never ends the fight here.
                        for (int i = 0; i < spawnedSwampMonsters.Count; i++)
                        {
                            if (spawnedSwampMonsters[i].dead) { allDead++; }

                            if (allDead == spawnedSwampMonsters.Count) 
                            {
                                storyStep = 170f;
                                if (aimingGO.activeSelf) { aimingGO.SetActive(false); }
                            }
                        }
                    }

                    // A set aim target ends aiming and moves on to the camera return.
                    if(aimTarget.targetSet)
                    {
                        aimingGO.SetActive(false);
                        storyStep++;
                    }
                }
            }

            else if(storyStep==164f)
            {
                // Step 164 brings the camera back to the firing position and zooms back to 4.6,
                // with the same 2-per-second lerp.
                swampCam.transform.position = Vector3.Lerp(swampCam.transform.position, playerSwampFirePos.transform.position, 2f * Time.deltaTime);
                swampCam.orthographicSize = Mathf.Lerp(swampCam.orthographicSize, 4.6f, 2f * Time.deltaTime);

                if(Vector3.Distance(swampCam.transform.position,playerSwampFirePos.position)<0.1f && swampCam.orthographicSize <= 4.65f)
                {
                    storyTimer = 0f;
                    // When swampDone is set (all monsters dead after the timer), the shot is
                    // skipped and the sequence goes to 170. Otherwise the cannon fires.
                    if (swampDone)
                    {
                        storyStep = 170;
                    }
                    else
                    {
                        storyStep++;
                    }
                }
            }

            else if (storyStep == 165f)
            {
                // Step 165 fires the cannon for one frame and zeroes the timer.
                storyTimer = 0f;
                cannon.fire = true;
                storyStep++;
            }

            else if (storyStep == 166f)
            {
                // A two-second pause follows before the camera zooms out to watch the shot.
                if(storyTimer>2f)
                {
                    storyStep++;
                    storyTimer = 0f;
                }
            }

            else if(storyStep==167f)
            {
                // The zoom-out uses the faster 2-per-second rate on both position and size.
                swampCam.transform.position = Vector3.Lerp(swampCam.transform.position, swampCamTarget.transform.position, 2f * Time.deltaTime);
                swampCam.orthographicSize = Mathf.Lerp(swampCam.orthographicSize, 10f, 2f * Time.deltaTime);

                if (Vector2.Distance(swampCam.transform.position, swampCamTarget.transform.position) < 0.1f && swampCam.orthographicSize >= 9.95f)
                {
                    storyTimer = 0f;
                    storyStep++;
                }
            }

            else if(storyStep==168f)
            {
                // The pause lasts barrelExploTime seconds, so the camera stays on the blast.
                if(storyTimer>barrelExploTime)
                {
                    storyTimer = 0f;
                    storyStep++;
                }
            }

            else if (storyStep == 169f)
            {
                // Step 169 clears the aim and returns to 162 for another shot. Steps 162–169 loop
                // until the monsters are gone or the guards fall.
                aimTarget.targetSet = false;
                storyStep = 162f;
            }

            else if (storyStep == 170f)
            {
                // Step 170 closes the message and pops out the counter, if there is one.
                message.CloseMessage();
                if (swampCounter) { swampCounter.animator.SetBool("PopOut", true); }
                storyStep++;
            }

            else if (storyStep == 171f)
            {
                // Step 171 picks the ending: success goes to 171.1, while failure (swampFailed)
                // goes to 183.
                storyTimer = 0f;
                if (!swampFailed)
                {
                    storyStep = 171.1f;
                }
                else
                {
                    storyStep = 183f;
                }
            }
            else if (storyStep == 171.1f)
            {
                // On success, the main theme object is made active but its AudioSource is stopped
                // every frame. It stays silent until step 172 plays it.
                mainTheme.SetActive(true);
                mainTheme.GetComponent<AudioSource>().Stop();
                if (storyTimer > 1f && !message.show)
                {
                    // The swamp theme's volume drops by 0.1 per second while the camera returns.
                    swampTheme.volume -= .1f * Time.deltaTime;
                    swampCam.transform.rotation = Quaternion.Lerp(swampCam.transform.rotation, MainCamGO.transform.rotation, 2f * Time.deltaTime );
                    // The snap at the end of this stage copies the main camera's full position.
                    swampCam.transform.position = Vector3.Lerp(swampCam.transform.position, MainCamGO.transform.position, 2f * Time.deltaTime);
                    swampCam.orthographicSize = Mathf.Lerp(swampCam.orthographicSize, 4.6f, 2f * Time.deltaTime);

                    // The distance is measured in 2D and must be 0.05 or less, with the size at
                    // 4.605 or below. Once both hold, everything hidden for the attack is restored
                    // and the swamp camera is snapped to the main camera and disabled.
                    if (Vector2.Distance(swampCam.transform.position, MainCamGO.transform.position) <= 0.05f && swampCam.orthographicSize <= 4.605f)
                    {
                        cryptActive = true;
                        lockPlayer = false;
                        fastTravel.travelEnabled = true;
                        message.showDevice = false;
                        uiQuests[0].gameObject.SetActive(true);
                        uiQuests[1].gameObject.SetActive(true);
                        uiQuests[2].gameObject.SetActive(true);
                        characterWindow.charButtonActive = true;
                        arenaEntrance.arenaGuyEnable = true;
                        smithGo.SetActive(true);
                        father.SetActive(true);
                        shopGo.SetActive(true);
                        loginGo.SetActive(true);
                        swampCam.orthographicSize = MainCamGO.GetComponent<Camera>().orthographicSize;
                        swampCam.transform.position = MainCamGO.transform.position;
                        swampCam.transform.rotation = MainCamGO.transform.rotation;
                        swampCamGO.SetActive(false);
                        // The MainCamera tag goes back to the main camera, so Camera.main resolves
                        // to it again.
                        MainCamGO.transform.tag = "MainCamera";
                        swampCamGO.transform.tag = "Untagged";
                        MainCamGO.GetComponent<AudioListener>().enabled = true;
                        MainCamGO.GetComponent<Camera>().enabled = true;

                        storyTimer = 0f;
                        storyStep = 172f;
                    }
                }


            }
            else if (storyStep == 172f)
            {
                if (storyTimer > .5f)
                {
                    // Half a second later the swamp music object is removed and the main theme
                    // restarts.
                    swampThemeGO.SetActive(false);
                    storyTimer = 0f;
                    mainTheme.GetComponent<AudioSource>().Play();
                    storyStep++;
                }
            }
            else if (storyStep == 173f)
            {
                if (storyTimer > .5f)
                {
                    // The swamp guard's arrow invites the player back for the success
                    // conversation.
                    swampGuardArrow.SetActive(true);

                    storyTimer = 0f;
                    storyStep++;
                }
            }

            else if (storyStep == 174f)
            {
                // Clicking the swamp guard starts his lines.
                if (mouseOverSwampGuard && Input.GetMouseButtonDown(0))
                {
                    swampGuardArrow.SetActive(false);
                    storyTimer = 0f;
                    storyStep++;
                }
            }

            else if (storyStep == 175f)
            {
                if (storyTimer > .5f)
                {
                    message.setMessage(languageManager.GetText(421), false, true);
                    storyTimer = 0f;
                    storyStep++;
                }
            }
            else if (storyStep == 176f)
            {
                if (storyTimer > .5f)
                {
                    message.setMessage(languageManager.GetText(422), false, false);
                    storyTimer = 0f;
                    storyStep++;
                }
            }
            else if (storyStep == 177f)
            {
                if (storyTimer > 1.5f)
                {
                    // The fairy sound plays with text 423.
                    AudioSource.PlayClipAtPoint(fairySound, Camera.main.transform.position);
                    message.setMessage(languageManager.GetText(423), false, true);
                    storyTimer = 0f;
                    storyStep++;
                }
            }
            else if (storyStep == 178f)
            {
                if (storyTimer > .5f)
                {
                    message.setMessage(languageManager.GetText(424), false, true);
                    storyTimer = 0f;
                    storyStep++;
                }
            }
            else if (storyStep == 179f)
            {
                if (storyTimer > .5f)
                {
                    message.setMessage(languageManager.GetText(425), false, true);
                    storyTimer = 0f;
                    storyStep = 179.1f;
                }
            }

            else if (storyStep == 179.1f)
            {
                if (storyTimer > .5f)
                {
                    message.setMessage(languageManager.GetText(427), false, true);
                    storyTimer = 0f;
                    storyStep = 180f;
                }
            }

            else if (storyStep == 180f)
            {
                if (storyTimer > .5f)
                {
                    message.setMessage(languageManager.GetText(516), false, false);
                    storyTimer = 0f;
                    storyStep++;
                }
            }

            else if (storyStep == 181f)
            {
                if (storyTimer > .5f)
                {
                    storyTimer = 0f;
                    // Step 181 opens the arena again and writes both swampDone and
                    // swampAttackDone, then goes to the hub state 200.
                    arenaEntrance.arenaEnable = true;
                    if (!File.Exists(persistentDataPath + "/swampDone")) { File.Create(persistentDataPath + "/swampDone").Dispose(); }
                    if (!File.Exists(persistentDataPath + "/swampAttackDone")) { File.Create(persistentDataPath + "/swampAttackDone").Dispose(); }
                    storyStep = 200f;
                }
            }

            else if (storyStep == 183f)
            {
                // Failure path. After 3 seconds with no message, the camera returns to the main
                // camera, zooming at the slower 0.6 rate.
                if (storyTimer > 3f && !message.show)
                {
                    swampCam.transform.rotation = Quaternion.Lerp(swampCam.transform.rotation, MainCamGO.transform.rotation, 2f * Time.deltaTime );
                    swampCam.transform.position = Vector3.Lerp(swampCam.transform.position, MainCamGO.transform.position, 2f * Time.deltaTime );
                    swampCam.orthographicSize = Mathf.Lerp(swampCam.orthographicSize, 4.6f, .6f * Time.deltaTime);

                    // Here the distance is a 3D one, so depth counts as well. Once close, the mood
                    // image is shown and the player stays locked.
                    if (Vector3.Distance(swampCam.transform.position, MainCamGO.transform.position) < 0.05f && swampCam.orthographicSize <= 4.605f)
                    {
                        swampFailMoodImageGo.SetActive(true);

                        message.showDevice = false;
                        lockPlayer = true;
                        swampCam.orthographicSize = MainCamGO.GetComponent<Camera>().orthographicSize;
                        swampCam.transform.position = MainCamGO.transform.position;
                        swampCam.transform.rotation = MainCamGO.transform.rotation;
                        MainCamGO.transform.tag = "MainCamera";
                        swampCamGO.transform.tag = "Untagged";
                        swampCamGO.SetActive(false);
                        MainCamGO.GetComponent<AudioListener>().enabled = true;
                        MainCamGO.GetComponent<Camera>().enabled = true;
                        storyTimer = 0f;
                        storyStep++;
                    }
                }
            }

            else if (storyStep == 184f)
            {
                if (storyTimer > 1f)
                {
                    // Two lines a second apart. The second points the guide at the fuse.
                    message.setMessage(languageManager.GetText(428), false, true);
                    storyTimer = 0f;
                    storyStep++;
                }
            }

            else if (storyStep == 185f)
            {
                if (storyTimer > 1f)
                {
                    message.setMessage(languageManager.GetText(429), false, false);
                    fuseArrow.SetActive(true);
                    arrow.SetTarget(fuseArrow.transform.position);
                    storyTimer = 0f;
                    storyStep++;
                }
            }

            else if (storyStep == 186f)
            {
                if (storyTimer > 1f)
                {
                    storyTimer = 0f;
                    // The fuse collider is off for one second. It is turned back on once the
                    // player has been walked into place at the next step.
                    fuse.GetComponent<BoxCollider2D>().enabled = false;
                    storyStep++;
                }
            }

            else if (storyStep == 187f)
            {
                // The player is walked to swampFailPlayerPos. Within 0.05 units they are snapped
                // there, their sword is swapped for a torch and they face right.
                playerMenu.mouseClickPos = swampFailPlayerPos.transform.position;
                if (Vector2.Distance(playerMenu.transform.position, swampFailPlayerPos.transform.position) < .05f)
                {
                    fuse.GetComponent<BoxCollider2D>().enabled = true;
                    playerSword.SetActive(false);
                    playerTorch.SetActive(true);
                    playerMenu.transform.position = swampFailPlayerPos.transform.position;
                    playerMenu.playerTransform.localScale = playerMenu.right;
                    storyTimer = 0f;
                    storyStep++;
                }
            }

            else if (storyStep == 188f)
            {
                // Step 188 waits for a click on the fuse.
                if (mouseOverFuse && Input.GetMouseButtonDown(0))
                {
                    storyStep = 189f;
                }
            }

            else if (storyStep == 189f)
            {
                if (storyTimer > 1f)
                {
                    // The attack animation flag is held for 0.4 seconds, then the fuse's animator
                    // and particles start.
                    playerMenu.animator.SetBool("AttackRight_1", true);
                    storyTimer = 0f;
                    fuseArrow.SetActive(false);
                    storyStep = 190f;
                }

            }

            else if (storyStep == 190f)
            {
                if (storyTimer > .4f)
                {
                    playerMenu.animator.SetBool("AttackRight_1", false);
                    fuse.GetComponentInChildren<Animator>().enabled = true;
                    fuseParticles.SetActive(true);
                    storyTimer = 0f;
                    storyStep++;
                }
            }

            else if (storyStep == 191f)
            {
                if (storyTimer > 1f)
                {
                    message.setMessage(languageManager.GetText(430), false, false);
                    storyTimer = 0f;
                    storyStep = 192f;
                }
            }

            else if (storyStep == 192f)
            {
                if (storyTimer > 1f)
                {
                    // The swamp guard starts running, with sound, his run animation and his
                    // collider off.
                    swampGuargRunSound.enabled = true;
                    swampGuard.GetComponentInChildren<Animator>().SetBool("run", true);
                    swampGuard.GetComponent<BoxCollider2D>().enabled = false;
                    storyTimer = 0f;
                    storyStep++;
                }
            }

            else if (storyStep == 193f)
            {
                // MoveTowards moves the guard at 2 units per second in local space. Steps 193–195
                // all keep moving him, so he runs for at least the 4 seconds of 193 and 194.
                swampGuard.transform.localPosition = Vector2.MoveTowards(swampGuard.transform.localPosition, swampFailGuardTargetPos.transform.localPosition, Time.deltaTime * 2f);
                if (storyTimer > 3f)
                {
                    storyTimer = 0f;
                    storyStep++;
                }
            }

            else if (storyStep == 194f)
            {
                swampGuard.transform.localPosition = Vector2.MoveTowards(swampGuard.transform.localPosition, swampFailGuardTargetPos.transform.localPosition, Time.deltaTime * 2f);
                if (storyTimer > 1f)
                {
                    // Step 194 points the guide at playerFlewPos, adds the border and the trigger,
                    // sets the objective and releases the player.
                    arrow.SetTarget(playerFlewPos.transform.position);
                    SwampFailBorder.SetActive(true);
                    SwampFailTrigger.SetActive(true);
                    MainQuestText.text = languageManager.GetText(431);
                    MainQuestReqText.text = languageManager.GetText(432);
                    storyTimer = 0f;
                    lockPlayer = false;
                    storyStep++;
                }
            }
            else if (storyStep == 195f)
            {
                swampGuard.transform.localPosition = Vector2.MoveTowards(swampGuard.transform.localPosition, swampFailGuardTargetPos.transform.localPosition, Time.deltaTime * 2f);
                // Step 195 waits for flewTrigger while the guard keeps running.
                if (flewTrigger.onTrigger)
                {
                    MainQuestText.text = string.Empty;
                    MainQuestReqText.text = string.Empty;
                    lockPlayer = true;
                    storyTimer = 0f;
                    storyStep++;
                }

            }
            else if (storyStep == 196f)
            {
                arrow.SetTarget(arrow.transform.position);
                // Step 196 swaps the hut for its destroyed version, plays the explosion with a
                // strong shake and advances in the same frame.
                destroyedHut.SetActive(true);
                hut.SetActive(false);
                AudioSource.PlayClipAtPoint(explosion, Camera.main.transform.position, 1f);
                camShake.shake = 4f;
                storyStep++;
            }

            else if (storyStep == 197f)
            {
                if (storyTimer > 3f)
                {
                    // After 3 seconds the fade to black starts and the main theme object is
                    // silenced.
                    mainTheme.SetActive(true);
                    mainTheme.GetComponent<AudioSource>().Stop();
                    fader.text.text = string.Empty;
                    fader.fadeIn = false;

                    storyTimer = 0f;
                    MainQuestText.text = string.Empty;
                    MainQuestReqText.text = string.Empty;
                    storyStep++;
                }
            }

            else if (storyStep == 198f)
            {
                // The swamp theme keeps fading by 0.1 per second until the village is restored.
                swampTheme.volume -= .1f * Time.deltaTime;
                if (storyTimer > 3f)
                {
                    // Three seconds into step 198 the player is placed at spawnPos with the sword
                    // back. Everyone returns, and the swamp-failed theme plays under a fade-in.
                    playerMenu.mouseClickPos = spawnPos.position;
                    playerMenu.transform.position = spawnPos.position;
                    swampFailedTheme.SetActive(true);
                    mainTheme.SetActive(false);
                    playerSword.SetActive(true);
                    playerTorch.SetActive(false);
                    smithGo.SetActive(true);
                    fader.text.text = string.Empty;
                    father.SetActive(true);
                    shopGo.SetActive(true);
                    loginGo.SetActive(true);
                    priest.SetActive(true);
                    villageGuards.SetActive(true);
                    mainTheme.GetComponent<AudioSource>().Play();
                    fader.fadeIn = true;
                    swampAttack.SetActive(false);
                    storyTimer = 0f;
                    // The priest is drawn at sorting order 1 during the return. Step 199 raises it
                    // to 11 at his new hut.
                    priestEntityRenderer.SortingOrder = 1;
                    storyStep++;
                }
            }

            else if (storyStep == 199f)
            {
                // Step 199 writes swampFailed and swampAttackDone, so step 200 and later runs
                // follow the failure branch.
                if (!File.Exists(persistentDataPath + "/swampFailed")) { File.Create(persistentDataPath + "/swampFailed").Dispose(); }
                if (!File.Exists(persistentDataPath + "/swampAttackDone")) { File.Create(persistentDataPath + "/swampAttackDone").Dispose(); }

                cryptActive = true;
                lockPlayer = false;
                fastTravel.travelEnabled = true;

                fastTravel.priestGo.SetActive(true);
                fader.text.text = string.Empty;
                fastTravel.OldManGo.SetActive(true);
                fastTravel.dungeonGo.SetActive(true);
                message.showDevice = false;
                destroyedHut.SetActive(true);
                priestNewHut.SetActive(true);
                // The priest moves to newPriestPos beside his new hut, and the old hut is hidden.
                priestGo.transform.position = newPriestPos.position;
                priestEntityRenderer.SortingOrder = 11;
                priestOldHut.SetActive(false);
                uiQuests[0].gameObject.SetActive(true);
                uiQuests[1].gameObject.SetActive(true);
                uiQuests[2].gameObject.SetActive(true);
                characterWindow.charButtonActive = true;
                arenaEntrance.arenaGuyEnable = true;
                smithGo.SetActive(true);
                father.SetActive(true);
                shopGo.SetActive(true);
                loginGo.SetActive(true);
                swampFailHole.SetActive(true);

                storyStep++;
            }

            else if (storyStep == 200f)
            {
                // Step 200 is the hub after the swamp. It raises the elder's arrow until his
                // message marker exists and routes clicks to the follow-up conversations.
                if (File.Exists(persistentDataPath + "/swampAttackDone"))
                {
                    cryptActive = true;

                    //okay you saw swamp already
                    if(!File.Exists(persistentDataPath + "/swampDoneOldManMessage")) { elderArrow.SetActive(true); }


                    // Failure branch: the priest's second arrow shows until his message has been
                    // seen.
                    if (File.Exists(persistentDataPath + "/swampFailed"))
                    {
                        //Priest
                        if (priestGo.activeSelf && !File.Exists(persistentDataPath + "/swampDonePriestMessage")) 
                        {
                            priestArrow_2.SetActive(true);
                        }
                        
                        // Here the priest's conversation is triggered by the character menu being
                        // open while the priest is present, not by a click on him.
                        if (handleMenus.activeMenu == HandleMenus.ACTIVEMENU.character)
                        {
                            if (priestGo.activeSelf) { priestArrow_2.SetActive(false);
                                if (!File.Exists(persistentDataPath + "/swampDonePriestMessage"))
                                {
                                    storyTimer = 0f;
                                    storyStep = 207f;
                                }   
                            }
                        }
                        //Old man
                        else if(mouseOverOldMan && Input.GetMouseButtonDown(0) && !File.Exists(persistentDataPath + "/swampDoneOldManMessage"))
                        {
                            // An old-man click before his marker exists starts the failure
                            // conversation at 210.
                            storyTimer = 0f;
                            storyStep = 210f;
                        }
                    }
                    //Intro Done Not failed
                    if(File.Exists(persistentDataPath + "/swampDone"))
                    {
                        // Success branch: the priest's first arrow shows until his message marker
                        // exists.
                        if(priestGo.activeSelf && !File.Exists(persistentDataPath + "/swampDonePriestMessage"))
                        {
                            priestArrow.SetActive(true);
                        }
                        //priest
                        if (mouseOverPriest)
                        {
                            // A click on a present priest starts his success conversation at 201,
                            // if its marker is missing.
                            if (priestGo.activeSelf && Input.GetMouseButtonDown(0))
                            {
                                priestArrow_2.SetActive(false);
                                if (!File.Exists(persistentDataPath + "/swampDonePriestMessage"))
                                {
                                    storyTimer = 0f;
                                    storyStep = 201f;
                                }
                            }
                        }
                        else if(mouseOverGuard)
                        {
                            if (!message.show && handleMenus.activeMenu == HandleMenus.ACTIVEMENU.none)
                            {
                                if (Input.GetMouseButtonDown(0))
                                {
                                    // At step 200 neither guard branch near the top applies,
                                    // because the later one requires a step below 200. These three
                                    // lines are the guard's only chatter here.
                                    int guardCoice = UnityEngine.Random.Range(0, 3);
                                    if (guardCoice == 0)
                                    {
                                        message.setMessage(languageManager.GetText(436), false, false);
                                    }
                                    else if (guardCoice == 1)
                                    {
                                        message.setMessage(languageManager.GetText(437), false, false);
                                    }
                                    else if (guardCoice == 2)
                                    {
                                        message.setMessage(languageManager.GetText(438), false, false);
                                    }
                                }
                            }
                        }
                        //Old man
                        else if (mouseOverOldMan && Input.GetMouseButtonDown(0) && !File.Exists(persistentDataPath + "/swampDoneOldManMessage"))
                        {
                            // An old-man click before his marker exists starts the success
                            // conversation at 204.
                            storyTimer = 0f;
                            storyStep = 204f;
                        }
                    }
                }
            }

            else if (storyStep == 204f)
            {
                // Each follow-up conversation hides the elder arrow on every frame, plays its
                // lines half a second apart, writes its marker and returns to 200.
                elderArrow.SetActive(false);
                if (storyTimer > .5f)
                {
                    message.setMessage(languageManager.GetText(439), false, true);
                    storyTimer = 0f;
                    storyStep++;
                }
            }
            else if (storyStep == 205f)
            {
                if (storyTimer > .5f)
                {
                    message.setMessage(languageManager.GetText(440), false, true);
                    storyTimer = 0f;
                    storyStep++;
                }
            }

            else if (storyStep == 206f)
            {
                if (storyTimer > .5f)
                {
                    // The old-man marker and the new objective are written together with the
                    // closing line.
                    if (!File.Exists(persistentDataPath + "/swampDoneOldManMessage")) { File.Create(persistentDataPath + "/swampDoneOldManMessage").Dispose(); }
                    MainQuestText.text = languageManager.GetText(442);
                    MainQuestReqText.text = languageManager.GetText(443);
                    message.setMessage(languageManager.GetText(441), false, false);
                    storyTimer = 0f;
                    storyStep = 200f;
                }
            }

            else if (storyStep == 201f)
            {
                // Priest success conversation. Its marker on the last step stops the arrow and the
                // trigger in 200.
                priestArrow.SetActive(false);
                if (storyTimer > .5f)
                {
                    message.setMessage(languageManager.GetText(433), false, true);
                    storyTimer = 0f;
                    storyStep++;
                }
            }
            else if (storyStep == 202f)
            {
                if (storyTimer > .5f)
                {
                    message.setMessage(languageManager.GetText(434), false, true);
                    storyTimer = 0f;
                    storyStep++;
                }
            }
            else if (storyStep == 203f)
            {
                if (storyTimer > .5f)
                {
                    // The marker is only created if absent, so arriving here again does no harm to
                    // the file.
                    if (!File.Exists(persistentDataPath + "/swampDonePriestMessage")) { File.Create(persistentDataPath + "/swampDonePriestMessage").Dispose(); }
                    message.setMessage(languageManager.GetText(435), false, false);
                    storyTimer = 0f;
                    storyStep = 200f;
                }
            }
            //Priest intro swamp
            //when new hut
            else if (storyStep == 207f)
            {
                // Priest failure conversation, opened from the character menu. It starts after
                // only 0.1 seconds.
                elderArrow.SetActive(false);
                if (storyTimer > .1f)
                {
                    message.setMessage(languageManager.GetText(444), false, true);
                    storyTimer = 0f;
                    storyStep++;
                }
            }
            else if (storyStep == 208f)
            {
                if (storyTimer > .5f)
                {
                    message.setMessage(languageManager.GetText(445), false, true);
                    storyTimer = 0f;
                    storyStep++;
                }
            }
            else if (storyStep == 209f)
            {
                if (storyTimer > .5f)
                {
                    // The same priest marker closes both the success and the failure versions.
                    if (!File.Exists(persistentDataPath + "/swampDonePriestMessage")) { File.Create(persistentDataPath + "/swampDonePriestMessage").Dispose(); }
                    message.setMessage(languageManager.GetText(446), false, false);
                    storyTimer = 0f;
                    storyStep = 200f;
                }
            }

            //Classify elder intro from swamp
            else if (storyStep == 210f)
            {
                // Elder failure conversation, ending with the same objective texts 442/443 as the
                // success version.
                elderArrow.SetActive(false);
                if (storyTimer > .5f)
                {
                    message.setMessage(languageManager.GetText(450), false, true);
                    storyTimer = 0f;
                    storyStep++;
                }
            }

            else if (storyStep == 211f)
            {
                if (storyTimer > .5f)
                {
                    message.setMessage(languageManager.GetText(451), false, true);
                    storyTimer = 0f;
                    storyStep++;
                }
            }

            else if (storyStep == 212f)
            {
                if (storyTimer > .5f)
                {
                    // The old-man marker is shared with the success version, so only one of the
                    // two ever plays.
                    if (!File.Exists(persistentDataPath + "/swampDoneOldManMessage")) { File.Create(persistentDataPath + "/swampDoneOldManMessage").Dispose(); }
                    MainQuestText.text = languageManager.GetText(442);
                    MainQuestReqText.text = languageManager.GetText(443);
                    message.setMessage(languageManager.GetText(452), false, false);
                    storyTimer = 0f;
                    storyStep = 200f;
                }
            }

            //Outside listener
            else if(storyStep ==250f)
            {
                // Step 250 starts the outro in a single frame. It hides the pets, characters,
                // guards, main camera and quest sign, and disables player control.
                pet_1_GO.SetActive(false);
                pet_2.gameObject.SetActive(false);
                pet_3.gameObject.SetActive(false);
                // Disabling playerMenu stops the player's own movement script while the end scene
                // plays.
                playerMenu.enabled = false;
                lockPlayer = true;
                arenaGuyGO.SetActive(false);
                villageGuards.SetActive(false);
                signInGuy.gameObject.SetActive(false);
                priest.SetActive(false);
                MainCamGO.SetActive(false);
                questsSign.SetActive(false);
                endSceneGo.SetActive(true);
                endScenePlayerAnimator.SetBool("Walk", true);
                storyTimer = 0f;
                storyStep++;
                // OutroDone is written in the same frame the scene starts.
                if (!File.Exists(persistentDataPath + "/OutroDone")) { File.Create(persistentDataPath + "/OutroDone").Dispose(); }
            }
            else if (storyStep == 251f)
            {
                // Step 251 keeps the quests sign hidden on every frame, in case something turns it
                // back on.
                if(questsSign.activeSelf)
                {
                    questsSign.SetActive(false);
                }
            }

            //Check if all swamp fight guards are dead
            if (storyStep >= 162 && storyStep <=169)
            {
                // While the cannon loop runs (steps 162–169), the swamp fight guards are checked
                // every frame. If all have died, the fight fails, the fuse is shown and the story
                // jumps to 183.
                int allDead = 0;
                
                // As in step 163, the count can only match after the last entry, so an empty
                // swampFightGuard array never fails the fight.
                for (int i = 0; i < swampFightGuard.Length; i++)
                {
                    if (swampFightGuard[i].die) { allDead++; }

                    if (allDead == swampFightGuard.Length) 
                    { 
                        fuse.SetActive(true);
                        fuseParticles.SetActive(false);
                        swampCounter.animator.SetBool("PopOut", true);
                        aimingGO.SetActive(false);
                        storyStep = 183f;
                        storyTimer = 0f;
                        swampFailed = true;
                    }
                }



                // After the timer reaches zero, swampDone is set once every spawned monster is
                // dead. Step 164 reads it to skip the next shot.
                if(swampCounter.time<=0)
                {
                    int allDeadSwampMons = 0;
                    for(int i=0;i<spawnedSwampMonsters.Count;i++)
                    {
                        if (spawnedSwampMonsters[i].dead) { allDeadSwampMons++; }

                        if(allDeadSwampMons==spawnedSwampMonsters.Count)
                        {
                            swampDone = true;
                        }
                    }
                }


                //while monsters living
                if(storyTimer >UnityEngine.Random.Range(2f,4f))
                {
                    // A new random threshold between 2 and 4 is drawn every frame, so this block
                    // fires somewhere between 2 and 4 seconds after storyTimer was last zeroed.
                    if (spawnedSwampMonsters.Count > 0)
                    {
                        for (int i = 0; i < spawnedSwampMonsters.Count; i++)
                        {
                            // A monster whose fightCounter exceeds 5 kills the guard it targets.
                            // targetNumber must be a valid index into swampFightGuard.
                            if (spawnedSwampMonsters[i].fightCounter > 5f)
                            {
                                // For target numbers 0–3 the matching fighting monster attacks and
                                // the matching guard_n_Alive flag is cleared.
                                swampFightGuard[spawnedSwampMonsters[i].targetNumber].die = true;
                                if (spawnedSwampMonsters[i].targetNumber == 0)
                                {
                                    fightingSwampMonster[0].attack = true;
                                    guard_1_Alive = false;
                                }
                                else if (spawnedSwampMonsters[i].targetNumber == 1)
                                {
                                    fightingSwampMonster[1].attack = true;
                                    guard_2_Alive = false;
                                }
                                else if (spawnedSwampMonsters[i].targetNumber == 2)
                                {
                                    fightingSwampMonster[2].attack = true;
                                    guard_3_Alive = false;
                                }
                                else if(spawnedSwampMonsters[i].targetNumber==3)
                                {
                                    fightingSwampMonster[3].attack = true;
                                    guard_4_Alive = false;
                                }
                            }
                        }
                    }

                    // At most 20 monsters are spawned, at random spawn points, and only while the
                    // counter still has time left.
                    int rndNum = UnityEngine.Random.Range(0, swampMonsterSpawnPoint.Length);
                    if (spawnedSwampMonstersCounter < 20)
                    {
                        if (swampCounter.time > 0f)
                        {
                            // Every instance is added to spawnedSwampMonstersGO, but only those
                            // with a SwampMonster component are added to spawnedSwampMonsters and
                            // counted. The two lists can therefore differ in length.
                            spawnedSwampMonstersGO.Add(Instantiate(swampMonster, swampMonsterSpawnPoint[rndNum].position, Quaternion.identity));
                            if (spawnedSwampMonstersGO[spawnedSwampMonstersGO.Count - 1].GetComponent<SwampMonster>())
                            {
                                spawnedSwampMonsters.Add(spawnedSwampMonstersGO[spawnedSwampMonstersGO.Count - 1].GetComponent<SwampMonster>());
                                spawnedSwampMonstersCounter++;
                            }
                        }

                        // RandomTarget is called on each firing below the spawn cap, even after
                        // the timer has run out.
                        RandomTarget();
                    }

                    // The timer is zeroed so the next spawn round waits for a fresh 2–4 second
                    // threshold.
                    storyTimer = 0f;
                }
            }


            if (storyStep < 12f)
            {
                if (mouseOverPriest && Input.GetMouseButtonDown(0))
                {
                    message.setMessage(languageManager.GetText(137), false, false);
                }
            }
            else if (storyStep > 28f)
            {
                if (mouseOverPriest && characterWindow.nearPriest && Input.GetMouseButtonDown(0))
                {
                    handleMenus.OpenPanel("Character");
                }
            }

            // After step 53 a click near the shop opens the character panel, as does a click near
            // the smith after step 85 and near the father after step 108. These checks run at
            // every later step.
            if (storyStep > 53f)
            {
                if (mouseOverShop && characterWindow.nearShop && Input.GetMouseButtonDown(0))
                {
                    handleMenus.OpenPanel("Character");
                }
            }

            if (storyStep > 85f)
            {
                if (mouseOverSmith && characterWindow.nearSmith && Input.GetMouseButtonDown(0))
                {
                    handleMenus.OpenPanel("Character");
                }
            }

            if (storyStep > 108f)
            {
                if (mouseOverFather && characterWindow.nearFather && Input.GetMouseButtonDown(0))
                {
                    handleMenus.OpenPanel("Character");
                }
            }


            // During the carriage attack (steps 55–61) the old man, the guard and the smith each
            // answer clicks with a fixed line.
            if (storyStep > 55 && storyStep <=61)
            {
                if (mouseOverOldMan && Input.GetMouseButtonDown(0) && !message.show)
                {
                    message.setMessage(languageManager.GetText(138), false, false);
                }

                if (mouseOverGuard && Input.GetMouseButtonDown(0) && !message.show && handleMenus.activeMenu == HandleMenus.ACTIVEMENU.none)
                {
                    message.setMessage(languageManager.GetText(139), false, false);
                }

                if (mouseOverSmith && Input.GetMouseButtonDown(0) && !message.show)
                {
                    message.setMessage(languageManager.GetText(140), false, false);
                }
            }

            if (mouseOverOldMan && Input.GetMouseButtonDown(0))
            {
                if (storyStep > 66 && storyStep <= 85)
                {
                    if (!message.show)
                    {
                        message.setMessage(languageManager.GetText(141), false, false);
                    }
                }

                else if (storyStep == 109.91f && !message.show)
                {
                    if (!message.show)
                    {
                        // The three checks are separate ifs, but one random value matches only one
                        // of them.
                        int guardCoice = UnityEngine.Random.Range(0, 3);
                        if (guardCoice == 0)
                        {
                            message.setMessage(languageManager.GetText(142), false, false);
                        }
                        if (guardCoice == 1)
                        {
                            message.setMessage(languageManager.GetText(143), false, false);
                        }
                        if (guardCoice == 2)
                        {
                            message.setMessage(languageManager.GetText(144), false, false);
                        }
                    }
                }
            }
        }
        else if (rune)
        {
            // The rune cutscene plays for any rune whose marker exists without its intro-done
            // marker. Each step below picks the first such rune in the order 1, 2, 3. The choice
            // stays the same throughout, because the done marker is only written at step 5.
            if ((File.Exists(persistentDataPath + "/Rune_1") && !File.Exists(persistentDataPath + "/Rune_1_Intro_Done")) ||
                (File.Exists(persistentDataPath + "/Rune_2") && !File.Exists(persistentDataPath + "/Rune_2_Intro_Done")) ||
                (File.Exists(persistentDataPath + "/Rune_3") && !File.Exists(persistentDataPath + "/Rune_3_Intro_Done")))
            {
                // The fader is slowed to 0.6 for the cutscene and set to 0.5 once it has faded
                // back in.
                fader.speed = .6f;
                if (rune_StoryStep == 0)
                {
                    if (storyTimer > 7f)
                    {
                        lockPlayer = true;
                        message.setMessage(languageManager.GetText(216), false, false);
                        storyTimer = 0f;
                        rune_StoryStep++;
                    }
                }
                else if (rune_StoryStep == 1)
                {
                    if (storyTimer > 1f)
                    {
                        fader.text.text = string.Empty;
                        // The fade out starts here. The camera swap waits until the fader is fully
                        // opaque, so it never happens in view.
                        fader.fadeIn = false;
                        if (fader.faderColor.a >= 1f)
                        {
                            // The main camera is disabled and the rune's event camera is given the
                            // MainCamera tag, so Camera.main resolves to it.
                            MainCamGO.SetActive(false);
                            if (File.Exists(persistentDataPath + "/Rune_1") && !File.Exists(persistentDataPath + "/Rune_1_Intro_Done"))
                            {
                                MainCamGO.transform.tag = "Untagged";
                                EventCam_2.SetActive(true);
                                EventCam_2.transform.tag = "MainCamera";
                            }
                            else if (File.Exists(persistentDataPath + "/Rune_2") && !File.Exists(persistentDataPath + "/Rune_2_Intro_Done"))
                            {
                                MainCamGO.transform.tag = "Untagged";
                                EventCam_3.SetActive(true);
                                EventCam_3.transform.tag = "MainCamera";
                            }
                            else if (File.Exists(persistentDataPath + "/Rune_3") && !File.Exists(persistentDataPath + "/Rune_3_Intro_Done"))
                            {
                                MainCamGO.transform.tag = "Untagged";
                                EventCam_4.SetActive(true);
                                EventCam_4.transform.tag = "MainCamera";
                            }
                            // The camera intro animation is stopped so it does not run during the
                            // rune shot.
                            if (camIntroAnim.enabled) { camIntroAnim.enabled = false; }



                            rune_StoryStep++;
                            storyTimer = 0f;
                        }
                    }
                }
                else if (rune_StoryStep == 2)
                {
                    if (storyTimer > 1f)
                    {
                        // A second later the chosen rune is enabled and its event camera shakes.
                        if (File.Exists(persistentDataPath + "/Rune_1") && !File.Exists(persistentDataPath + "/Rune_1_Intro_Done"))
                        {
                            rune_1.enabled = true;
                            camShake_2.shake = 3f;
                        }
                        else if (File.Exists(persistentDataPath + "/Rune_2") && !File.Exists(persistentDataPath + "/Rune_2_Intro_Done"))
                        {
                            rune_2.enabled = true;
                            camShake_3.shake = 3f;

                        }
                        else if (File.Exists(persistentDataPath + "/Rune_3") && !File.Exists(persistentDataPath + "/Rune_3_Intro_Done"))
                        {
                            rune_3.enabled = true;
                            camShake_4.shake = 3f;
                        }

                        rune_StoryStep++;
                        storyTimer = 0f;
                    }
                }
                else if (rune_StoryStep == 3)
                {
                    // After 5 seconds the MainCamera tag goes back, the event camera is disabled
                    // and the fade-in starts.
                    if (storyTimer > 5f)
                    {
                        fader.text.text = string.Empty;
                        if (File.Exists(persistentDataPath + "/Rune_1") && !File.Exists(persistentDataPath + "/Rune_1_Intro_Done"))
                        {
                            EventCam_2.transform.tag = "Untagged";
                            MainCamGO.transform.tag = "MainCamera";
                            EventCam_2.SetActive(false);
                        }
                        else if (File.Exists(persistentDataPath + "/Rune_2") && !File.Exists(persistentDataPath + "/Rune_2_Intro_Done"))
                        {
                            EventCam_3.transform.tag = "Untagged";
                            MainCamGO.transform.tag = "MainCamera";
                            EventCam_3.SetActive(false);
                        }
                        else if (File.Exists(persistentDataPath + "/Rune_3") && !File.Exists(persistentDataPath + "/Rune_3_Intro_Done"))
                        {
                            EventCam_4.transform.tag = "Untagged";
                            MainCamGO.transform.tag = "MainCamera";
                            EventCam_4.SetActive(false);
                        }
                        fader.fadeIn = true;
                        MainCamGO.SetActive(true);

                        rune_StoryStep++;
                        storyTimer = 0f;
                    }
                }
                else if (rune_StoryStep == 4)
                {
                    // Step 4 waits for full transparency before restoring the fader's normal
                    // speed.
                    if (fader.faderColor.a <= 0f)
                    {
                        fader.speed = .5f;
                        rune_StoryStep++;
                    }
                }
                else if (rune_StoryStep == 5)
                {
                    // Step 5 clears rune, so the main story machine resumes from the next frame,
                    // and writes the done marker for the rune that was shown.
                    rune = false;
                    lockPlayer = false;
                    if (File.Exists(persistentDataPath + "/Rune_1") && !File.Exists(persistentDataPath + "/Rune_1_Intro_Done")) { File.Create(persistentDataPath + "/Rune_1_Intro_Done").Dispose(); }
                    else if (File.Exists(persistentDataPath + "/Rune_2") && !File.Exists(persistentDataPath + "/Rune_2_Intro_Done")) { File.Create(persistentDataPath + "/Rune_2_Intro_Done").Dispose(); }
                    else if (File.Exists(persistentDataPath + "/Rune_3") && !File.Exists(persistentDataPath + "/Rune_3_Intro_Done")) { File.Create(persistentDataPath + "/Rune_3_Intro_Done").Dispose(); }

                    rune_StoryStep++;
                }
            }
        }




        //timer handling
        if (swampTimerGO.activeSelf)
        {
            // Whenever the swamp timer is visible and has run out, it slides towards x = 500 at a
            // lerp rate of 0.3 per second, even outside step 163.
            if (swampCounter.time <= 0f)
            {

                swampTimerGO.transform.localPosition = Vector2.Lerp(swampTimerGO.transform.localPosition, new Vector2(500f, swampTimerGO.transform.localPosition.y), 0.3f * Time.deltaTime);

            }
        }


        // Both quest texts are upper-cased at the end of every frame, after any step has rewritten
        // them. ToUpper follows the current culture's casing rules.
        MainQuestText.text = MainQuestText.text.ToUpper();
        MainQuestReqText.text = MainQuestReqText.text.ToUpper();
    }
}
