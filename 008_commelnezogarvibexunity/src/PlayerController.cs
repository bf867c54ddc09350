/*
 * Drives a player object's Animator from string state names and flips it horizontally. The nested
 * playerState class holds the accepted names, which are also used as Animator trigger names.
 * ChangeState checks a name against that set and fires the matching trigger, or the idle trigger
 * for anything else. Instance finds the component in the scene on first use and caches it. Start
 * fetches the Animator, so it must run before ChangeState is called.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    Animator  animator;

    static PlayerController instance;


    public class playerState
    {
        public static string Idle ="idle";
        public static string Attack = "attack";
        public static string Jump = "jump";
        public static string Run = "run";
        public static string Hurt = "hurt";
        public static string Walk = "walk";
        public static string Die = "die";

        private static List<string> _listState;
        private playerState()
        {
        }
        /// <summary>
        /// A null name returns false here instead of reaching Contains. Matching is exact and
        /// case-sensitive, so "Idle" is rejected while "idle" is accepted.
        /// </summary>
        public static bool IsplayerState(string State)
        {
            if (State == null) return false;
            return _listState.Contains(State);
         }
        /// <summary>
        /// Runs before the class is first used, so _listState is always filled before IsplayerState
        /// reads it.
        /// </summary>
        static playerState()
        {
            _listState = new List<string>();
            _listState.Add(Idle);
            _listState.Add(Attack);
            _listState.Add(Jump);
            _listState.Add(Run);
            _listState.Add(Hurt);
            _listState.Add(Walk);
            _listState.Add(Die);

            
        }
    }

    void Start()
    {
        animator = this.gameObject.GetComponent<Animator>();
    }
    public static PlayerController Instance
    {
        get
        {
            if (instance == null)
            {
                // When no such component exists the result stays null, and the next read searches
                // the scene again.
                instance = GameObject.FindObjectOfType<PlayerController>();
            }
            return instance;
        }

    }
    public void ChangeState(string state)
    {
        if (state == null || !playerState.IsplayerState(state))
        {
            animator.SetTrigger(playerState.Idle);
            return;
        }
        animator.SetTrigger(state);

    }
    public void ChangeDirection()
    {
        // Multiplying x by -1 mirrors the object, and two calls restore it: an x scale of 2
        // becomes -2, then 2 again.
        this.transform.localScale = new Vector3(this.transform.localScale.x * (-1), this.transform.localScale.y, this.transform.localScale.z);
    } 
}
