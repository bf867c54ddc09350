/*
 * Animates a character sprite frame by frame from named sprite lists. A character id picks a name
 * prefix, a state picks a list of frame names built from that prefix, and AnimateCharacter sets
 * the sprite to the head of the current list. The current list is one static field shared by every
 * caller, so all characters animated through this class draw from the same list. A new list is
 * loaded only when the head comes back null or empty; then a queued next state, or else the
 * default, takes over.
 */
using System;
using System.Collections.Generic;

using com.melnezo.garvibex.core.client.collections.generic;
using com.melnezo.garvibex.core.share;
using com.melnezo.garvibex.core.share.thread;

namespace com.melnezo.garvibex.unity.common {
    public class CharacterManager {
        /// <summary>
        /// Null until AnimateCharacter first loads a list.
        /// </summary>
        private static MyLinkList<String> _currentCharacterSprites;

        public CharacterManager() {}

        /// <summary>
        /// Repeated names hold a frame for more than one tick. For id 10001 and ATTACK the list
        /// starts "FairyAttack0", "FairyAttack0", "FairyAttack1" and has 12 entries. DEFEND has 10
        /// entries and the other listed states have 5 each. Any other state, such as NONE, gives
        /// null.
        /// </summary>
        public static MyLinkList<String> GetCharacterSpriteNames(ECharacterState state, long CharacterID) {
            var   strPreName = GetLinksCharacterID(CharacterID);

            switch (state) {
            case ECharacterState.ATTACK:
                return new MyLinkList<String>().AddRange(strPreName+"Attack0", strPreName+"Attack0", strPreName+"Attack1", strPreName+"Attack1", strPreName+"Attack2",
                                                        strPreName+"Attack2", strPreName+"Attack3", strPreName+"Attack3", strPreName+"Attack4", strPreName+"Attack4",
                                                        strPreName+"Attack4", strPreName+"Attack4");
            case ECharacterState.DEAD:
                return new MyLinkList<String>().AddRange(strPreName+"Die0", strPreName+"Die1", strPreName+"Die2", strPreName+"Die3", strPreName+"Die4");
            case ECharacterState.DEFEND:
                return new MyLinkList<String>().AddRange(strPreName+"Hurt0", strPreName+"Hurt1", strPreName+"Hurt1", strPreName+"Hurt2", strPreName+"Hurt2",
                                                         strPreName+"Hurt3", strPreName+"Hurt3", strPreName+"Hurt3", strPreName+"Hurt3", strPreName+"Hurt4");
            case ECharacterState.IDLE:
                return new MyLinkList<String>().AddRange(strPreName+"Idle0", strPreName+"Idle1", strPreName+"Idle2", strPreName+"Idle3", strPreName+"Idle4");
            case ECharacterState.RUN:
                return new MyLinkList<String>().AddRange(strPreName+"Run0", strPreName+"Run1", strPreName+"Run2", strPreName+"Run3", strPreName+"Run4");
            case ECharacterState.WALK:
                return new MyLinkList<String>().AddRange(strPreName+"Walk0", strPreName+"Walk1", strPreName+"Walk2", strPreName+"Walk3", strPreName+"Walk4");
            case ECharacterState.JUMP:
                return new MyLinkList<String>().AddRange(strPreName+"Jump0", strPreName+"Jump1", strPreName+"Jump2", strPreName+"Jump3", strPreName+"Jump4");
            }

            return null;
        }

        public static void AnimateCharacter(MyCancellationToken token, long CharacterID, ref UISprite Character, ref ECharacterState _currentCharacterState, ref ECharacterState _nextCharacterState, ref ECharacterState _defaultCharacterState) {
            try {
                var strSpriteName = _currentCharacterSprites?.PeekHead();
                if (String.IsNullOrEmpty(strSpriteName)) {
                    // A finished DEAD animation with nothing queued stays put, and the sprite is
                    // left unchanged.
                    if (_currentCharacterState == ECharacterState.DEAD && _nextCharacterState == ECharacterState.NONE) return;
        
                    ECharacterState nextState = (_nextCharacterState == ECharacterState.NONE) ? _defaultCharacterState : _nextCharacterState;
        
                    // The queued state is consumed so it applies only once, and later lists fall
                    // back to the default.
                    _nextCharacterState = ECharacterState.NONE;
                    // If the chosen state has no list, the next line throws and the exception goes
                    // to ExceptionManager.
                    _currentCharacterSprites = GetCharacterSpriteNames(nextState, CharacterID);
                    strSpriteName = _currentCharacterSprites.PeekHead();

                    _currentCharacterState = nextState;
                }
        
                Character.spriteName = strSpriteName;
            }
            catch (Exception ex) {
                ExceptionManager.ProcessException(ex);
            }
        }

        private static string GetLinksCharacterID(long CharacterID) {
            const   string  PREFIX_STE_MALE       = "Player";
            const   string  PREFIX_STE_FEMALE     = "Fairy";
            const   string  PREFIX_STE_FEMALE2    = "Elf";

            var strPlayerPrefix = PREFIX_STE_MALE;

            // Unknown ids keep the "Player" prefix.
            switch (CharacterID) {
            case 10000: strPlayerPrefix = PREFIX_STE_MALE;    break;
            case 10001: strPlayerPrefix = PREFIX_STE_FEMALE;  break;
            case 10002: strPlayerPrefix = PREFIX_STE_FEMALE2; break;
            }

            return strPlayerPrefix;
        }

        /// <summary>
        /// 10000 and any unknown id give "avatar0.png", while 10001 and 10002 map to "avatar3.png"
        /// and "avatar2.png".
        /// </summary>
        public static string GetAvatarURL(long CharacterID) {
            string  AVATAR_URL      = "avatar0.png";

            switch (CharacterID) {
                case 10000: return AVATAR_URL;
                case 10001: return "avatar3.png";
                case 10002: return "avatar2.png";
            }

            return AVATAR_URL;
        }
    }
}
