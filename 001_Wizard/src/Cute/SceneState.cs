/*
 * Runs a string-keyed state machine over the StateBase components on the same GameObject. A state
 * is chosen by its type's full name, as returned by GetType().ToString(), so names must include
 * any namespace. Each frame, Update calls currentState. That moves from StateInitialize to
 * StateChange, where the previous state exits and the new one enters, and then to StateUpdate,
 * which calls Exec on every frame after that.
 */
using System;
using UnityEngine;

namespace Cute
{
    public class SceneState : MonoBehaviour
    {
        public String[] StateTypes;

        public String BeforeState;
        public String ActiveState;

        Action currentState;

        private StateBase[] arrayStateBase;

        void Awake()
        {
            //siblingこーんぽね
            this.arrayStateBase = this.gameObject.GetComponents<StateBase>();
            for (int i = 0, i_max = this.arrayStateBase.Length; i < i_max; i++)
            {
                this.arrayStateBase[i].enabled = false;
            }
        }

        // Use this for initialization
        void Start()
        {
            if (this.currentState == null)
                this.currentState = this.StateInitialize;
        }

        // Update is called once per frame
        void Update()
        {
            // Frames are skipped only while both Toolbox.BootSystem and Toolbox.BootNetwork are
            // missing.
            if (Toolbox.BootSystem == null && Toolbox.BootNetwork == null) return;
            if (this.currentState != null)
                this.currentState();
        }

        void StateInitialize()
        {
            // This sets BeforeState equal to ActiveState, so on the first change the starting
            // component gets Exit and then Enter, both with its own name.
            this.ChangeState(this.ActiveState);
        }

        void StateUpdate()
        {
            for (int i = 0, i_max = this.arrayStateBase.Length; i < i_max; i++)
            {
                if (this.arrayStateBase[i].GetType().ToString().Equals(this.ActiveState))
                {
                    this.arrayStateBase[i].Exec();
                }
            }
        }

        void StateChange()
        {
            int len = this.arrayStateBase.Length;
            for (int i = 0; i < len; i++)
            {
                if (this.arrayStateBase[i].GetType().ToString().Equals(this.BeforeState))
                {
                    this.arrayStateBase[i].Exit(this.ActiveState);
                    this.arrayStateBase[i].enabled = false;
                }
            }

            for (int i = 0; i < len; i++)
            {
                if (this.arrayStateBase[i].GetType().ToString().Equals(this.ActiveState))
                {
                    this.arrayStateBase[i].enabled = true;
                    this.arrayStateBase[i].Enter(this.BeforeState);
                }
            }

            this.currentState = this.StateUpdate;
        }

        public void ChangeState(String strNext)
        {
            this.BeforeState = this.ActiveState;
            this.ActiveState = strNext;
            // Takes effect on the next Update. If B and then C are requested while A is active,
            // BeforeState becomes B, so B gets Exit and A does not.
            this.currentState = this.StateChange;
        }

        public void ChangeScene(String scene_name)
        {
            for (int i = 0, i_max = this.arrayStateBase.Length; i < i_max; i++)
            {
                if (this.arrayStateBase[i].GetType().ToString().Equals(this.ActiveState))
                {
                    // The next-state name passed to Exit is empty here and in FinishState.
                    this.arrayStateBase[i].Exit(string.Empty);
                    this.arrayStateBase[i].enabled = false;
                }
            }

            Toolbox.SceneManager.ChangeScene(scene_name);
        }

        public void FinishState()
        {
            for (int i = 0, i_max = this.arrayStateBase.Length; i < i_max; i++)
            {
                if (this.arrayStateBase[i].GetType().ToString().Equals(this.ActiveState))
                {
                    this.arrayStateBase[i].Exit(string.Empty);
                    this.arrayStateBase[i].enabled = false;
                }
            }
        }
    }
}
