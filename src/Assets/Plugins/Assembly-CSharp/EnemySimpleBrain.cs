/*
 * Simple enemy brain that toggles between Guard and Kill depending on whether the target is seen
 * within alert range, and lights the siren glow in Kill. setUp binds the heart's components, sets
 * the initial mode, records the current position as the respawn position, then nudges the figure
 * unless a saved file is loading. It also moves the enemy out of and back into the scene for
 * narration, and on restore returns it to the saved position and mode.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


    // Handles most simple narrated behaviours available for enemies
    public class EnemySimpleBrain : NPCNarratablePattern, IEnemyComponent
    {
        protected EnemyPatternHeart heartControl;
        protected EnemyStrategicData strategicData;
        protected EnemyPatternAnimation animManager;
        protected Transform figure_trans;
        protected Renderer sirene_glow;

        public EnemySimpleBrain()
        {
        }


        public virtual void setUp (EnemyPatternHeart heartControl)
        {
            
            this.heartControl = heartControl;
            animManager = heartControl.animationManager;
            strategicData = heartControl.strategicData;
            figure_trans = heartControl.figure_trans;
            sirene_glow = heartControl.sirene_glow;
            // The siren glow is optional; every use checks it for null.
            if (sirene_glow != null)
            {
                sirene_glow.enabled = false;
            }

            strategicData.mode = heartControl.initialMode;

            // The starting position serves as the respawn position until saved data replaces it.
            heartControl.saveData.figureRespawnPosition = figure_trans.position;
   
            if (!Common.savedFileLoad)
            {
                jump();
            }

        }

        protected void jump()
        {
            // Raises the figure by 0.01 and timeJumpReverse lowers it by the same amount 0.7
            // seconds later, so the height ends where it began unless something else moves the
            // figure in between.
            figure_trans.position = new Vector3(figure_trans.position.x, figure_trans.position.y + 0.01f, figure_trans.position.z);
            StartCoroutine(timeJumpReverse());
        }

        protected IEnumerator timeJumpReverse()
        {
            yield return new WaitForSeconds(0.7f);
            figure_trans.position = new Vector3(figure_trans.position.x, figure_trans.position.y - 0.01f, figure_trans.position.z);
        }


        public virtual void restoreSavedState (EnemySaveData saveData)
        {
            figure_trans.position = saveData.figureRespawnPosition;
            strategicData.mode = saveData.respawnMode;
            jump();
        }

        public virtual void saveCurrentState(EnemySaveData saveData)
        {

        }


        public override void deactivate()
        {
            // Disabling the heart component and setting mode Off together leave the enemy inert.
            heartControl.enabled = false;
            strategicData.mode = EnemyMode.Off;
            animManager.stopAllAnimations();
        }


        public override void removeFromScene()
        {
            // Parks the figure 1000 units above the origin before deactivating it.
            Vector3 farAwayPosition = new Vector3(0.0f, 1000.0f, 0.0f);
            figure_trans.position = farAwayPosition;
            this.deactivate();
        }


        public override void bringIntoScene(bool andActivate)
        {
            // Drops the figure to height 0 at its current x and z; the mode stays whatever
            // deactivate or later code set.
            Vector3 adjustPosition = new Vector3(figure_trans.position.x, 0.0f, figure_trans.position.z);
            figure_trans.position = adjustPosition;
            if (andActivate)
            {
                // Without andActivate the heart stays disabled.
                heartControl.enabled = true;
            }
        }

        public virtual void alert()
        {
            strategicData.mode = EnemyMode.Kill;
            if (sirene_glow != null)
            {
                sirene_glow.enabled = true;
            }
        }

        public virtual void heartBeat()
        {

            if (strategicData.mode == EnemyMode.Guard)
            {
                // Guard turns to Kill only when the target is both visible and within alert range.
                if (strategicData.targetVisible && strategicData.targetAlertRange)
                {
                    strategicData.mode = EnemyMode.Kill;
                    if (sirene_glow != null)
                    {
                        sirene_glow.enabled = true;
                    }
                }
            }

            if (strategicData.mode == EnemyMode.Kill)
            {
                // Kill falls back to Guard as soon as either condition fails; since this check
                // follows the Guard check with the opposite condition, a switch to Kill is not
                // undone in the same beat.
                if (!strategicData.targetVisible || !strategicData.targetAlertRange)
                {
                    strategicData.mode = EnemyMode.Guard;
                    if (sirene_glow != null)
                    {
                        sirene_glow.enabled = false;
                    }
                }
            }
        }

    }
