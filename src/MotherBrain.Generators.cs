/*
 * Runs MotherBrain's timed turn actions and menu flows as Boo generator classes whose enumerators
 * yield WaitForSeconds, the form Unity coroutines pause on. Each generator stores its constructor
 * arguments and hands them to a new enumerator on every GetEnumerator call. Most enumerators run a
 * switch on _state in MoveNext: each case does one step, returns Yield(next, wait) to pause and
 * resume at case next, and the last step calls YieldDefault(1) so any later MoveNext returns
 * false. These steps read and write MotherBrain state directly (input lock, combat and move flags,
 * menu flags, money, selected unit and tile), so the order of steps inside each case is what the
 * rest of MotherBrain observes. Heal and snake oil apply effects to units, buy-and-deploy and
 * walk-to-tile start a unit walking, a pair of flows opens and closes the recruit window, and the
 * remaining flows drive menu buttons, saving and scene loads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityScript.Lang;

public partial class MotherBrain : MonoBehaviour
{
    /// <summary>
    /// Plays a heal from attacker onto defender in four timed steps (0.2 s, 0.1 s, 0.5 s, so about
    /// 0.8 s of waits), applying health and optional snake-oil and self-heal effects, then ends the
    /// attacker's turn unless a valentine bonus turn is consumed instead.
    /// </summary>
    internal sealed class HealGenerator : GenericGenerator<WaitForSeconds>
    {
        /// <summary>
        /// Copied unchanged into each new HealEnumerator, so starting the generator again replays
        /// the heal with the same units.
        /// </summary>
        internal Unit attacker;

        internal Unit defender;

        /// <summary>
        /// When true the heal was started by AI turn logic: the camera centres on the attacker,
        /// calculateHealing runs first, and the end step clears selectedUnit and delays the next
        /// unit rather than recounting available units.
        /// </summary>
        internal bool aiTriggered;

        internal MotherBrain brain;

        public HealGenerator(Unit attacker, Unit defender, bool AItriggered, MotherBrain self_)
        {
            this.attacker = attacker;
            this.defender = defender;
            aiTriggered = AItriggered;
            brain = self_;
        }

        /// <summary>
        /// A new enumerator per call means each enumeration starts again from the opening step
        /// instead of sharing _state with an earlier run.
        /// </summary>
        public override IEnumerator<WaitForSeconds> GetEnumerator()
        {
            return new HealEnumerator(attacker, defender, aiTriggered, brain);
        }

        internal sealed class HealEnumerator : GenericGeneratorEnumerator<WaitForSeconds>, IEnumerator
        {
            /// <summary>
            /// Loop counters over attacker.facings and each facing's animators; they are fields but
            /// are reset by every loop that uses them.
            /// </summary>
            internal int facingIndex;

            internal int animatorIndex;

            /// <summary>
            /// Rolled in step 3 and reused for the defender's gain, the bonus self-heal and both
            /// healing-number labels, so all of them show the same amount.
            /// </summary>
            internal int healAmount;

            internal Unit attacker;

            internal Unit defender;

            internal bool aiTriggered;

            internal MotherBrain brain;

            public HealEnumerator(Unit attacker, Unit defender, bool AItriggered, MotherBrain self_)
            {
                this.attacker = attacker;
                this.defender = defender;
                aiTriggered = AItriggered;
                brain = self_;
            }

            /// <summary>
            /// The default branch is the opening step (any state not listed below); cases 2 to 4
            /// each resume after the previous wait, and case 1 is the finished state.
            /// </summary>
            public override bool MoveNext()
            {
                switch (_state)
                {
                    default:
                        {
                            // Hides the bottom-right panel and places the hit effect 3.2 units
                            // above the defender before anything animates.
                            brain.showBottomRight = false;
                            brain.hitEffectPosition = defender.myTransform.position + new Vector3(0f, 3.2f, 0f);
                            if (aiTriggered)
                            {
                                // Only AI-triggered heals recentre the camera and compute healing
                                // here.
                                brain.cameraCenter(attacker.myTransform.position);
                                attacker.calculateHealing(defender);
                            }
                            // combatInProgress stays true from here until step 4 clears it,
                            // bracketing the whole heal; undo is turned off and steps cleared so
                            // the heal cannot be undone.
                            brain.combatInProgress = true;
                            brain.undoAvailable = false;
                            brain.clearSteps();
                            brain.assistTextEffect.Stop();
                            // Parks the damage preview window at a fixed position so it is out of
                            // the way during the heal.
                            brain.damagePreviewWindow.position = new Vector3(-10f, 0f, -10f);
                            attacker.popUp();
                            // Doubles the speed of every animator on every facing; step 4 is the
                            // only place here that sets them back to 1, so stopping this coroutine
                            // between those steps leaves the attacker animating at double speed.
                            for (facingIndex = 0; facingIndex < Extensions.get_length(attacker.facings); facingIndex++)
                            {
                                for (animatorIndex = 0; animatorIndex < Extensions.get_length(attacker.facings[facingIndex].animator); animatorIndex++)
                                {
                                    attacker.facings[facingIndex].animator[animatorIndex].speed = 2f;
                                }
                            }
                            // Vector3.Angle against +Z gives 0 to 180 degrees, so the attacker
                            // faces north within 45 degrees, east or west between 45 and 135
                            // depending on which side the defender's x lies, and south otherwise.
                            // For an offset of (3, 0, 3) the angle is 45, giving north; (3, 0, 1)
                            // gives about 71.6 and x is larger, giving east; (0, 0, -2) gives 180,
                            // giving south.
                            if (Vector3.Angle(defender.myTransform.position - attacker.myTransform.position, new Vector3(0f, 0f, 1f)) <= 45f)
                            {
                                attacker.jiggle("assistN");
                                attacker.facingDirection = FacingDirection.north;
                            }
                            else if (Vector3.Angle(defender.myTransform.position - attacker.myTransform.position, new Vector3(0f, 0f, 1f)) <= 135f && defender.myTransform.position.x > attacker.myTransform.position.x)
                            {
                                attacker.jiggle("assistE");
                                attacker.facingDirection = FacingDirection.east;
                            }
                            else if (Vector3.Angle(defender.myTransform.position - attacker.myTransform.position, new Vector3(0f, 0f, 1f)) <= 135f && defender.myTransform.position.x < attacker.myTransform.position.x)
                            {
                                attacker.jiggle("assistW");
                                attacker.facingDirection = FacingDirection.west;
                            }
                            else
                            {
                                // Also reached when the angle is between 45 and 135 but both x
                                // values are equal, since neither strict comparison holds then.
                                attacker.jiggle("assistS");
                                attacker.facingDirection = FacingDirection.south;
                            }
                            // Applies the facingDirection chosen above to the unit's art before
                            // the first pause.
                            attacker.updateFacingArt();
                            return Yield(2, new WaitForSeconds(0.2f));
                        }
                    case 2:
                        {
                            // Mechanical defenders get a different sound-pool entry from others;
                            // the same global effect plays in both cases.
                            if (defender.isMechanical)
                            {
                                brain.soundPool.Play(37);
                            }
                            else
                            {
                                brain.soundPool.Play(9);
                            }
                            brain.globalEffects[12].Play(defender.myTransform.position);
                            return Yield(3, new WaitForSeconds(0.1f));
                        }
                    case 3:
                        {
                            defender.jiggle("pulse");
                            // Unity's integer Random.Range excludes its upper bound, so the + 1
                            // makes maxPotential reachable: with potentials 20 and 30 the roll is
                            // 20 to 30 inclusive.
                            healAmount = UnityEngine.Random.Range(attacker.minPotential, attacker.maxPotential + 1);
                            // Range(1, 101) yields 1 to 100, so instantHealChance acts as a
                            // percentage: a chance of 25 succeeds on rolls 1 to 25. A success
                            // replaces the roll with whatever brings health to exactly 100, e.g.
                            // health 37 gives a heal of 63.
                            if (attacker.instantHealChance > 0 && UnityEngine.Random.Range(1, 101) <= attacker.instantHealChance)
                            {
                                healAmount = 100 - defender.health;
                            }
                            defender.health = defender.health + healAmount;
                            defender.updateHealthBar();
                            // Healing can also oil the defender. The movement bonus is added only
                            // when snakeOilTurns is 0, so re-oiling an oiled unit refreshes turns
                            // and power without stacking movement: range 4 with bonus 2 becomes 6,
                            // and a second oiling while turns remain leaves it at 6.
                            if (attacker.snakeOilOnHeal)
                            {
                                if (defender.snakeOilTurns == 0 && defender.bonusMovementWhileOiled > 0)
                                {
                                    defender.movementRange = defender.movementRange + defender.bonusMovementWhileOiled;
                                }
                                defender.snakeOilTurns = attacker.snakeOilBaseTurns;
                                defender.snakeOilPower = attacker.snakeOilBasePower;
                            }
                            // The attacker regains a share of the heal; the product is truncated
                            // by the int cast, so a factor of 0.5 on a heal of 25 adds 12.
                            if (attacker.bonusSelfHeal > 0)
                            {
                                attacker.health = (int)(attacker.health + healAmount * attacker.bonusSelfHeal);
                                attacker.updateHealthBar();
                            }
                            // Both healing-number text elements receive the same value before the
                            // shared effect plays at the defender.
                            brain.healingNumbersText[0].text = healAmount.ToString();
                            brain.healingNumbersText[1].text = healAmount.ToString();
                            brain.healingNumbers.Play(defender.myTransform.position);
                            return Yield(4, new WaitForSeconds(0.5f));
                        }
                    case 4:
                        {
                            // Undoes step 1: pops the attacker back down and returns every
                            // animator to normal speed.
                            attacker.popDown();
                            for (facingIndex = 0; facingIndex < Extensions.get_length(attacker.facings); facingIndex++)
                            {
                                for (animatorIndex = 0; animatorIndex < Extensions.get_length(attacker.facings[facingIndex].animator); animatorIndex++)
                                {
                                    attacker.facings[facingIndex].animator[animatorIndex].speed = 1f;
                                }
                            }
                            brain.combatInProgress = false;
                            // The null checks come after the animator loops have already
                            // dereferenced attacker, so they only guard against the unit being destroyed
                            // across the waits.
                            if (attacker != null)
                            {
                                attacker.facingDirection = attacker.restingFacing;
                                attacker.updateFacingArt();
                                // A valentine with bonus turns left spends them here: it stops
                                // assisting and healing and bonusTurns drops to 0, but turnDone is
                                // not set, so the unit can still act this turn. Any other attacker
                                // is marked done and frozen.
                                if (attacker.valentine && attacker.bonusTurns > 0)
                                {
                                    attacker.canAssistHumans = false;
                                    attacker.healer = false;
                                    attacker.bonusTurns = 0;
                                }
                                else
                                {
                                    attacker.turnDone = true;
                                    brain.StartCoroutine(attacker.freeze(0f));
                                }
                            }
                            if (defender != null)
                            {
                                defender.facingDirection = defender.restingFacing;
                                defender.updateFacingArt();
                            }
                            if (aiTriggered)
                            {
                                // For AI heals the next unit's delay is raised to at least 0.35 s:
                                // 0.1 becomes 0.35, while 0.5 is left as is.
                                brain.selectedUnit = null;
                                if (!(brain.nextUnitDelay >= 0.35f))
                                {
                                    brain.nextUnitDelay = 0.35f;
                                }
                            }
                            else
                            {
                                // Player heals instead refresh the count of units that can still
                                // act.
                                brain.updateAvailableUnitCount();
                            }
                            // Marks the enumerator finished so a later MoveNext returns false.
                            YieldDefault(1);
                            return false;
                        }
                    case 1:
                        {
                            return false;
                        }
                }
            }
        }
    }

    /// <summary>
    /// Applies snake oil from attacker to defender with the same staging, facing rules and timing
    /// as the heal flow, but always oils, optionally heals by a fixed amount, and always ends the
    /// attacker's turn.
    /// </summary>
    [Serializable]
    internal sealed class SnakeOilGenerator : GenericGenerator<WaitForSeconds>
    {
        internal Unit attacker;

        internal Unit defender;

        internal bool aiTriggered;

        internal MotherBrain brain;

        public SnakeOilGenerator(Unit attacker, Unit defender, bool AItriggered, MotherBrain self_)
        {
            this.attacker = attacker;
            this.defender = defender;
            aiTriggered = AItriggered;
            brain = self_;
        }

        public override IEnumerator<WaitForSeconds> GetEnumerator()
        {
            return new SnakeOilEnumerator(attacker, defender, aiTriggered, brain);
        }

        [Serializable]
        internal sealed class SnakeOilEnumerator : GenericGeneratorEnumerator<WaitForSeconds>, IEnumerator
        {
            /// <summary>
            /// Loop counters for the animator-speed loops, reset by each loop.
            /// </summary>
            internal int facingIndex;

            internal int animatorIndex;

            internal Unit attacker;

            internal Unit defender;

            internal bool aiTriggered;

            internal MotherBrain brain;

            public SnakeOilEnumerator(Unit attacker, Unit defender, bool AItriggered, MotherBrain self_)
            {
                this.attacker = attacker;
                this.defender = defender;
                aiTriggered = AItriggered;
                brain = self_;
            }

            /// <summary>
            /// Step layout matches HealEnumerator: default opens, cases 2 to 4 follow each wait,
            /// and case 1 is finished.
            /// </summary>
            public override bool MoveNext()
            {
                switch (_state)
                {
                    default:
                        {
                            brain.showBottomRight = false;
                            // Places the hit effect 3.2 units above the defender; only
                            // AI-triggered oilings move the camera, and no healing calculation
                            // runs here.
                            brain.hitEffectPosition = defender.myTransform.position + new Vector3(0f, 3.2f, 0f);
                            if (aiTriggered)
                            {
                                brain.cameraCenter(attacker.myTransform.position);
                            }
                            brain.combatInProgress = true;
                            brain.undoAvailable = false;
                            brain.clearSteps();
                            brain.assistTextEffect.Stop();
                            brain.damagePreviewWindow.position = new Vector3(-10f, 0f, -10f);
                            attacker.popUp();
                            // Animators run at double speed until step 4 restores them to 1.
                            for (facingIndex = 0; facingIndex < Extensions.get_length(attacker.facings); facingIndex++)
                            {
                                for (animatorIndex = 0; animatorIndex < Extensions.get_length(attacker.facings[facingIndex].animator); animatorIndex++)
                                {
                                    attacker.facings[facingIndex].animator[animatorIndex].speed = 2f;
                                }
                            }
                            // Same facing choice as the heal: within 45 degrees of +Z faces north,
                            // up to 135 faces east or west by the defender's x, and anything else
                            // faces south.
                            if (Vector3.Angle(defender.myTransform.position - attacker.myTransform.position, new Vector3(0f, 0f, 1f)) <= 45f)
                            {
                                attacker.jiggle("assistN");
                                attacker.facingDirection = FacingDirection.north;
                            }
                            else if (Vector3.Angle(defender.myTransform.position - attacker.myTransform.position, new Vector3(0f, 0f, 1f)) <= 135f && defender.myTransform.position.x > attacker.myTransform.position.x)
                            {
                                attacker.jiggle("assistE");
                                attacker.facingDirection = FacingDirection.east;
                            }
                            else if (Vector3.Angle(defender.myTransform.position - attacker.myTransform.position, new Vector3(0f, 0f, 1f)) <= 135f && defender.myTransform.position.x < attacker.myTransform.position.x)
                            {
                                attacker.jiggle("assistW");
                                attacker.facingDirection = FacingDirection.west;
                            }
                            else
                            {
                                attacker.jiggle("assistS");
                                attacker.facingDirection = FacingDirection.south;
                            }
                            attacker.updateFacingArt();
                            return Yield(2, new WaitForSeconds(0.2f));
                        }
                    case 2:
                        {
                            // One fixed sound and global effect entry are used regardless of
                            // whether the defender is mechanical.
                            brain.soundPool.Play(38);
                            brain.globalEffects[13].Play(defender.myTransform.position);
                            return Yield(3, new WaitForSeconds(0.1f));
                        }
                    case 3:
                        {
                            defender.jiggle("pulse");
                            // Movement bonus is granted only when the defender is not already
                            // oiled (snakeOilTurns is 0), so repeated oiling resets turns and
                            // power to the attacker's base values without adding movement again.
                            if (defender.snakeOilTurns == 0 && defender.bonusMovementWhileOiled > 0)
                            {
                                defender.movementRange = defender.movementRange + defender.bonusMovementWhileOiled;
                            }
                            defender.snakeOilTurns = attacker.snakeOilBaseTurns;
                            defender.snakeOilPower = attacker.snakeOilBasePower;
                            // A flat heal from the attacker is applied only when it is positive;
                            // there is no roll here.
                            if (attacker.snakeOilHealing > 0)
                            {
                                defender.health = defender.health + attacker.snakeOilHealing;
                                defender.updateHealthBar();
                            }
                            return Yield(4, new WaitForSeconds(0.5f));
                        }
                    case 4:
                        {
                            attacker.popDown();
                            for (facingIndex = 0; facingIndex < Extensions.get_length(attacker.facings); facingIndex++)
                            {
                                for (animatorIndex = 0; animatorIndex < Extensions.get_length(attacker.facings[facingIndex].animator); animatorIndex++)
                                {
                                    attacker.facings[facingIndex].animator[animatorIndex].speed = 1f;
                                }
                            }
                            brain.combatInProgress = false;
                            if (attacker != null)
                            {
                                attacker.facingDirection = attacker.restingFacing;
                                attacker.updateFacingArt();
                                // Unlike the heal flow there is no valentine branch: the attacker
                                // is always marked done and frozen.
                                attacker.turnDone = true;
                                brain.StartCoroutine(attacker.freeze(0f));
                            }
                            if (defender != null)
                            {
                                defender.facingDirection = defender.restingFacing;
                                defender.updateFacingArt();
                            }
                            if (aiTriggered)
                            {
                                brain.selectedUnit = null;
                                // AI-triggered oiling raises nextUnitDelay to at least 0.35 s;
                                // player oiling recounts the units that can still act.
                                if (!(brain.nextUnitDelay >= 0.35f))
                                {
                                    brain.nextUnitDelay = 0.35f;
                                }
                            }
                            else
                            {
                                brain.updateAvailableUnitCount();
                            }
                            YieldDefault(1);
                            return false;
                        }
                    case 1:
                        {
                            return false;
                        }
                }
            }
        }
    }

    /// <summary>
    /// Charges the active faction for the selected unit, takes it off its building's tile and
    /// starts it walking to selectedTile, which it then occupies.
    /// </summary>
    [Serializable]
    internal sealed class BuyAndDeployGenerator : GenericGenerator<WaitForSeconds>
    {
        internal MotherBrain brain;

        public BuyAndDeployGenerator(MotherBrain self_)
        {
            brain = self_;
        }

        public override IEnumerator<WaitForSeconds> GetEnumerator()
        {
            return new BuyAndDeployEnumerator(brain);
        }

        [Serializable]
        internal sealed class BuyAndDeployEnumerator : GenericGeneratorEnumerator<WaitForSeconds>, IEnumerator
        {
            internal MotherBrain brain;

            public BuyAndDeployEnumerator(MotherBrain self_)
            {
                brain = self_;
            }

            /// <summary>
            /// Requires selectedUnit standing on a tile with a building and selectedTile set; the
            /// truePrice charged is whatever MotherBrain holds when this step runs.
            /// </summary>
            public override bool MoveNext()
            {
                switch (_state)
                {
                    default:
                        brain.clearSteps();
                        // Factions are numbered from 1, so faction f's money is at index f - 1;
                        // with 500 money and a price of 300 the faction is left with 200.
                        brain.money[brain.activeFaction - 1] = brain.money[brain.activeFaction - 1] - brain.truePrice;
                        brain.soundPool.Play(39);
                        brain.selectedUnit.myTile.building.jiggle("pulse");
                        // The building tile is cleared before UpdateMasterUnitArray runs, so the
                        // rebuilt array is made while the unit is on neither tile, and input is
                        // locked from this point.
                        brain.selectedUnit.myTile.unit = null;
                        brain.lockInput = true;
                        brain.UpdateMasterUnitArray();
                        // Snaps the unit onto its current tile's position so the walk starts from
                        // the tile.
                        brain.selectedUnit.myTransform.position = brain.selectedUnit.myTile.myTransform.position;
                        return Yield(2, new WaitForSeconds(0.1f));
                    case 2:
                        brain.moveInProgress = true;
                        // Only the first path entry is set, giving a one-tile walk to the chosen
                        // tile.
                        brain.selectedUnit.animationPath[0] = brain.selectedTile;
                        brain.selectedUnit.walkPath();
                        // Occupancy moves to the destination tile as soon as the walk starts,
                        // before the walk animation ends.
                        brain.selectedTile.unit = brain.selectedUnit;
                        brain.selectedUnit.myTile = brain.selectedTile;
                        YieldDefault(1);
                        return false;
                    case 1:
                        {
                            return false;
                        }
                }
            }
        }
    }

    /// <summary>
    /// Starts a unit walking to a given tile after a 0.1 s pause, without changing tile occupancy.
    /// </summary>
    [Serializable]
    internal sealed class WalkToTileGenerator : GenericGenerator<WaitForSeconds>
    {
        internal Unit unit;

        internal Tile tile;

        internal MotherBrain brain;

        public WalkToTileGenerator(Unit theUnit, Tile tileToWalkTo, MotherBrain self_)
        {
            unit = theUnit;
            tile = tileToWalkTo;
            brain = self_;
        }

        public override IEnumerator<WaitForSeconds> GetEnumerator()
        {
            return new WalkToTileEnumerator(unit, tile, brain);
        }

        [Serializable]
        internal sealed class WalkToTileEnumerator : GenericGeneratorEnumerator<WaitForSeconds>, IEnumerator
        {
            internal Unit unit;

            internal Tile tile;

            internal MotherBrain brain;

            public WalkToTileEnumerator(Unit theUnit, Tile tileToWalkTo, MotherBrain self_)
            {
                unit = theUnit;
                tile = tileToWalkTo;
                brain = self_;
            }

            /// <summary>
            /// Nothing happens on the first call except the 0.1 s wait; the walk itself starts on
            /// the second.
            /// </summary>
            public override bool MoveNext()
            {
                switch (_state)
                {
                    default:
                        return Yield(2, new WaitForSeconds(0.1f));
                    case 2:
                        brain.moveInProgress = true;
                        // Sets only the first path entry, so the unit is sent straight to the
                        // given tile.
                        unit.animationPath[0] = tile;
                        unit.walkPath();
                        YieldDefault(1);
                        return false;
                    case 1:
                        {
                            return false;
                        }
                }
            }
        }
    }

    /// <summary>
    /// Opens the recruit window at a building: after a 0.2 s pause it fills purchase slots with
    /// each unit the building can build that the active faction is allowed, then lays the slots out
    /// in one or two rows.
    /// </summary>
    [Serializable]
    internal sealed class OpenPurchaseWindowGenerator : GenericGenerator<WaitForSeconds>
    {
        internal Building building;

        internal MotherBrain brain;

        public OpenPurchaseWindowGenerator(Building whichBuilding, MotherBrain self_)
        {
            building = whichBuilding;
            brain = self_;
        }

        public override IEnumerator<WaitForSeconds> GetEnumerator()
        {
            return new OpenPurchaseWindowEnumerator(building, brain);
        }

        [Serializable]
        internal sealed class OpenPurchaseWindowEnumerator : GenericGeneratorEnumerator<WaitForSeconds>, IEnumerator
        {
            /// <summary>
            /// Number of purchase slots filled so far; doubles as the index of the next free slot,
            /// so unitPurchaseSlots needs at least one slot per allowed unit.
            /// </summary>
            internal int slotCount;

            internal int unitIndex;

            internal bool allowed;

            internal int index;

            internal int prefabIndex;

            internal LegendEnum legend;

            internal Vector3 narrowRowZPosition;

            internal Vector3 narrowRowXPosition;

            internal Vector3 wideFirstRowZPosition;

            internal Vector3 wideFirstRowXPosition;

            internal Vector3 secondRowXPosition;

            internal Building building;

            internal MotherBrain brain;

            public OpenPurchaseWindowEnumerator(Building whichBuilding, MotherBrain self_)
            {
                building = whichBuilding;
                brain = self_;
            }

            public override bool MoveNext()
            {
                switch (_state)
                {
                    // Clears any unit being considered, pulses the building, enters purchase mode
                    // and recentres the camera on the selected tile.
                    default:
                        brain.consideringPurchase = null;
                        slotCount = 0;
                        brain.soundPool.Play(2);
                        building.jiggle("pulse");
                        brain.unitPurchaseMode = true;
                        brain.showBottomRight = false;
                        brain.cameraCenter(brain.selectedTile.myTransform.position);
                        return Yield(2, new WaitForSeconds(0.2f));
                    case 2:
                        brain.showCancelButton = true;
                        brain.unitPurchaseAnchor.localScale = new Vector3(0.8f, 0.8f, 0.8f);
                        // A unit is offered if any permission entry names it and allows the active
                        // faction (index activeFaction - 1); the inner loop does not stop early,
                        // so duplicate entries change nothing.
                        for (unitIndex = 0; unitIndex < Extensions.get_length(building.buildableUnits); unitIndex++)
                        {
                            allowed = false;
                            for (index = 0; index < Extensions.get_length(brain.unitPermissions); index++)
                            {
                                if (building.buildableUnits[unitIndex] == brain.unitPermissions[index].whichUnit && brain.unitPermissions[index].allowed[brain.activeFaction - 1])
                                {
                                    allowed = true;
                                }
                            }
                            if (allowed)
                            {
                                prefabIndex = (int)building.buildableUnits[unitIndex];
                                // A buildable LEGEND is the faction legend placeholder. It
                                // resolves to that faction's own legend prefab, is shown only at
                                // the building type that prefab builds at, and is hidden once the
                                // faction already has a legend unit on the map.
                                if (prefabIndex == (int)UnitType.LEGEND)
                                {
                                    // The faction's legend choice picks a legend record, whose
                                    // unitPrefab replaces the placeholder index for the preview
                                    // used below.
                                    legend = brain.legends[brain.activeFaction - 1];
                                    prefabIndex = brain.DB.legends[(int)legend].unitPrefab;
                                    if (building.buildingType != brain.unitPreviews[prefabIndex].buildsAt)
                                    {
                                        allowed = false;
                                    }
                                    // Any non-null unit on the map that belongs to the active
                                    // faction and has its legend flag set hides the legend option.
                                    for (index = 0; index < Extensions.get_length(brain.masterUnitArray); index++)
                                    {
                                        if (brain.masterUnitArray[index] != null && brain.masterUnitArray[index].faction == brain.activeFaction && brain.masterUnitArray[index].legend)
                                        {
                                            allowed = false;
                                        }
                                    }
                                }
                                if (allowed)
                                {
                                    // The slot is claimed with the resolved prefab preview and the
                                    // active faction, and only then is the counter advanced.
                                    brain.unitPurchaseSlots[slotCount].claimPreview(brain.unitPreviews[prefabIndex], brain.activeFaction);
                                    slotCount++;
                                }
                            }
                        }
                        // Up to six slots form one centred row: x = -(slotCount - 1) * 0.75, so 1
                        // slot gives 0, 4 give -2.25 and 6 give -3.75. With no slots at all this
                        // gives +0.75.
                        if (slotCount <= 6)
                        {
                            narrowRowZPosition = brain.firstRow.localPosition;
                            narrowRowZPosition.z = 0.69f;
                            brain.firstRow.localPosition = narrowRowZPosition;
                            narrowRowXPosition = brain.firstRow.localPosition;
                            narrowRowXPosition.x = 0 - (slotCount - 1) * 0.75f;
                            brain.firstRow.localPosition = narrowRowXPosition;
                        }
                        else
                        {
                            // Seven or more slots fix the first row at z 1.274999 and x -3.75, the
                            // six-slot layout, and centre the rest on the second row: 9 slots give
                            // x = -(9 - 7) * 0.75 = -1.5.
                            wideFirstRowZPosition = brain.firstRow.localPosition;
                            wideFirstRowZPosition.z = 1.274999f;
                            brain.firstRow.localPosition = wideFirstRowZPosition;
                            wideFirstRowXPosition = brain.firstRow.localPosition;
                            wideFirstRowXPosition.x = -3.75f;
                            brain.firstRow.localPosition = wideFirstRowXPosition;
                            secondRowXPosition = brain.secondRow.localPosition;
                            secondRowXPosition.x = 0 - (slotCount - 7) * 0.75f;
                            brain.secondRow.localPosition = secondRowXPosition;
                        }
                        // The anchor is set to 0.8 at the start of this step and to zero here,
                        // just before the window flag turns on.
                        brain.unitPurchaseAnchor.localScale = new Vector3(0f, 0f, 0f);
                        brain.showUnitPurchaseWindow = true;
                        YieldDefault(1);
                        return false;
                    case 1:
                        {
                            return false;
                        }
                }
            }
        }
    }

    /// <summary>
    /// Closes the recruit window: clears its flags at once, then after 0.15 s shrinks the anchor
    /// and leaves purchase mode.
    /// </summary>
    [Serializable]
    internal sealed class ClosePurchaseWindowGenerator : GenericGenerator<WaitForSeconds>
    {
        internal MotherBrain brain;

        public ClosePurchaseWindowGenerator(MotherBrain self_)
        {
            brain = self_;
        }

        public override IEnumerator<WaitForSeconds> GetEnumerator()
        {
            return new ClosePurchaseWindowEnumerator(brain);
        }

        [Serializable]
        internal sealed class ClosePurchaseWindowEnumerator : GenericGeneratorEnumerator<WaitForSeconds>, IEnumerator
        {
            internal MotherBrain brain;

            public ClosePurchaseWindowEnumerator(MotherBrain self_)
            {
                brain = self_;
            }

            public override bool MoveNext()
            {
                switch (_state)
                {
                    default:
                        brain.soundPool.Play(1);
                        brain.recruitTextEffect.Stop();
                        brain.showCancelButton = false;
                        brain.showUnitPurchaseWindow = false;
                        brain.showUnitPrice = false;
                        brain.showDescriptionWindow = false;
                        return Yield(2, new WaitForSeconds(0.15f));
                    case 2:
                        // Only a visible anchor (x scale above 0) is shrunk to 0.0001; an anchor
                        // already at zero is left as it is.
                        if (brain.unitPurchaseAnchor.localScale.x > 0)
                        {
                            brain.unitPurchaseAnchor.localScale = new Vector3(0.0001f, 0.0001f, 0.0001f);
                        }
                        // Purchase mode stays on during the 0.15 s wait and ends only here.
                        brain.unitPurchaseMode = false;
                        YieldDefault(1);
                        return false;
                    case 1:
                        {
                            return false;
                        }
                }
            }
        }
    }

    /// <summary>
    /// Handles the end-turn menu button: presses it with input locked for 0.3 s, then starts the
    /// end-turn coroutine and closes the corner menu and objectives.
    /// </summary>
    [Serializable]
    internal sealed class EndTurnButtonGenerator : GenericGenerator<WaitForSeconds>
    {
        internal MotherBrain brain;

        public EndTurnButtonGenerator(MotherBrain self_)
        {
            brain = self_;
        }

        public override IEnumerator<WaitForSeconds> GetEnumerator()
        {
            return new EndTurnButtonEnumerator(brain);
        }

        [Serializable]
        internal sealed class EndTurnButtonEnumerator : GenericGeneratorEnumerator<WaitForSeconds>, IEnumerator
        {
            internal MotherBrain brain;

            public EndTurnButtonEnumerator(MotherBrain self_)
            {
                brain = self_;
            }

            public override bool MoveNext()
            {
                switch (_state)
                {
                    default:
                        // Input is locked for the button animation and released in the next step,
                        // just before endTurn starts.
                        brain.lockInput = true;
                        brain.soundPool.Play(0);
                        brain.menuButtons[0].press();
                        return Yield(2, new WaitForSeconds(0.3f));
                    case 2:
                        brain.lockInput = false;
                        // endTurn runs as its own coroutine on MotherBrain, so this enumerator
                        // finishes without waiting for it.
                        brain.StartCoroutine(brain.endTurn(false));
                        brain.cornerMenuOpen = false;
                        brain.showObjectives = false;
                        YieldDefault(1);
                        return false;
                    case 1:
                        {
                            return false;
                        }
                }
            }
        }
    }

    /// <summary>
    /// Suspends the game: fades out, starts saving the map, records which map was suspended under a
    /// key chosen by game mode, then loads the main scene.
    /// </summary>
    [Serializable]
    internal sealed class SuspendGameGenerator : GenericGenerator<WaitForSeconds>
    {
        internal MotherBrain brain;

        public SuspendGameGenerator(MotherBrain self_)
        {
            brain = self_;
        }

        public override IEnumerator<WaitForSeconds> GetEnumerator()
        {
            return new SuspendGameEnumerator(brain);
        }

        [Serializable]
        internal sealed class SuspendGameEnumerator : GenericGeneratorEnumerator<WaitForSeconds>, IEnumerator
        {
            internal MotherBrain brain;

            public SuspendGameEnumerator(MotherBrain self_)
            {
                brain = self_;
            }

            public override bool MoveNext()
            {
                switch (_state)
                {
                    default:
                        brain.lockInput = true;
                        brain.soundPool.Play(2);
                        brain.menuButtons[1].press();
                        brain.fade = true;
                        brain.fadeMusic = true;
                        // saveMap runs as its own coroutine; this flow only waits a fixed 1.2 s
                        // before writing the key.
                        brain.StartCoroutine(brain.saveMap());
                        return Yield(2, new WaitForSeconds(1.2f));
                    case 2:
                        // A chapter of -1 means that mode is not active. A story chapter takes
                        // precedence over a challenge chapter, and only when both are -1 is the
                        // map stored as a custom suspend.
                        if (brain.DB.activeStoryChapter != -1)
                        {
                            PlayerPrefs.SetString("SuspendStory", brain.DB.editorMap);
                        }
                        else if (brain.DB.activeChallengeChapter != -1)
                        {
                            PlayerPrefs.SetString("SuspendChallenge", brain.DB.editorMap);
                        }
                        else
                        {
                            PlayerPrefs.SetString("SuspendCustom", brain.DB.editorMap);
                        }
                        // PlayerPrefs.Save writes the key to storage before the scene change 0.2 s
                        // later.
                        PlayerPrefs.Save();
                        return Yield(3, new WaitForSeconds(0.2f));
                    case 3:
                        SceneManager.LoadScene("goToMain");
                        YieldDefault(1);
                        return false;
                    case 1:
                        {
                            return false;
                        }
                }
            }
        }
    }

    /// <summary>
    /// Handles the quit button: a custom map fades out, drops its suspend key and returns to the
    /// main scene after 1.1 s, while a story or challenge map sets defeat and ends at once.
    /// </summary>
    [Serializable]
    internal sealed class QuitGameGenerator : GenericGenerator<WaitForSeconds>
    {
        internal MotherBrain brain;

        public QuitGameGenerator(MotherBrain self_)
        {
            brain = self_;
        }

        public override IEnumerator<WaitForSeconds> GetEnumerator()
        {
            return new QuitGameEnumerator(brain);
        }

        [Serializable]
        internal sealed class QuitGameEnumerator : GenericGeneratorEnumerator<WaitForSeconds>, IEnumerator
        {
            internal MotherBrain brain;

            public QuitGameEnumerator(MotherBrain self_)
            {
                brain = self_;
            }

            public override bool MoveNext()
            {
                switch (_state)
                {
                    default:
                        // Only when neither story nor challenge chapter is active (both -1) is the
                        // game treated as custom, so only SuspendCustom is deleted; story and
                        // challenge suspend keys are left alone.
                        if (brain.DB.activeStoryChapter == -1 && brain.DB.activeChallengeChapter == -1)
                        {
                            brain.menuButtons[2].press();
                            brain.lockInput = true;
                            brain.soundPool.Play(2);
                            brain.fade = true;
                            brain.fadeMusic = true;
                            brain.cornerMenuOpen = false;
                            brain.showObjectives = false;
                            PlayerPrefs.DeleteKey("SuspendCustom");
                            return Yield(2, new WaitForSeconds(1.1f));
                        }
                        // Story and challenge quits load no scene here; they set defeat, close the
                        // corner menu and objectives, and leave the rest to whatever handles
                        // defeat.
                        brain.lockInput = true;
                        brain.soundPool.Play(2);
                        brain.menuButtons[2].press();
                        brain.defeat = true;
                        brain.cornerMenuOpen = false;
                        brain.showObjectives = false;
                        YieldDefault(1);
                        return false;
                    case 2:
                        // Reached only from the custom-map branch after its 1.1 s fade.
                        SceneManager.LoadScene("goToMain");
                        YieldDefault(1);
                        return false;
                    case 1:
                        {
                            return false;
                        }
                }
            }
        }
    }

    /// <summary>
    /// Generator carrying a win flag; its enumerator yields nothing.
    /// </summary>
    [Serializable]
    internal sealed class VictoryScreenGenerator : GenericGenerator<WaitForSeconds>
    {
        /// <summary>
        /// Passed unchanged to each new VictoryScreenEnumerator.
        /// </summary>
        internal bool win;

        internal MotherBrain brain;

        public VictoryScreenGenerator(bool win, MotherBrain self_)
        {
            this.win = win;
            brain = self_;
        }

        public override IEnumerator<WaitForSeconds> GetEnumerator()
        {
            return new VictoryScreenEnumerator(win, brain);
        }

        [Serializable]
        internal sealed class VictoryScreenEnumerator : GenericGeneratorEnumerator<WaitForSeconds>, IEnumerator
        {
            internal int ow;

            internal int ox;

            internal Dictionary<string, object> oy;

            internal int oz;

            internal string pa;

            internal AudioClip pb;

            internal int pc;

            internal Vector3 pd;

            internal int pe;

            internal Vector3 pf;

            internal int pg;

            internal Vector3 ph;

            internal int pi;

            internal Vector3 pj;

            internal int pk;

            internal Vector3 pl;

            internal int pm;

            internal Vector3 pn;

            internal float po;

            internal Vector3 pp;

            internal float pq;

            internal Vector3 pr;

            internal float ps;

            internal Vector3 pt;

            internal int pu;

            internal Vector3 pv;

            internal float pw;

            internal Vector3 px;

            internal float py;

            internal Vector3 pz;

            internal float qa;

            internal Vector3 qb;

            internal float qc;

            internal Vector3 qd;

            internal int qe;

            internal Vector3 qf;

            internal bool win;

            internal MotherBrain brain;

            public VictoryScreenEnumerator(bool win, MotherBrain self_)
            {
                this.win = win;
                brain = self_;
            }

            // The body of this victoryScreen copy is not in the sources: it yields nothing.
            // victoryScreen (MotherBrain.Victory.cs) is the one that runs.
            public override bool MoveNext()
            {
                return false;
            }
        }
    }
}
