/*
 * Base match controller for a two-player Photon game. It holds each side's name, head image,
 * score, skin and pack references, plus the room state. The empty virtual hooks (start, pack
 * start, shot results, countdown end) are for subclasses to fill in. The effect helpers load skin
 * and prop prefabs from Resources and take instances from ObjectPoolManager by pool name. Each
 * instance is renamed to that pool name so destoryEffet can hand it back to the same pool. The
 * turn-manager callbacks do no game work here.
 */
using System;
using DG.Tweening;
using Photon;

using UnityEngine;
using UnityEngine.UI;

    public class GameScript : Photon.MonoBehaviour, IPunTurnManagerCallbacks {
        public EGameModel gameModel;

        public string play1HeadImage;
        public string play2HeadImage;
        public string play1Name;
        public string play2Name;

        public string play1Pin;
        public string play2Pin;
        
        public int play1Score;
        public int play2Score;

        public int play1SkinId;
        
        public int play2SkinId;
        
        public int playLianSheng;

        public string playIndex;
        public string otherIndex;


        public string userId;

        public Transform head1;

        public Transform head2;


        public GameAudioManager gameAudioManager;

        public GamePropAudioManager gamePropAudioManager;


        public FangKuaiPackScript packScript1;
        
        public FangKuaiPackScript packScript2;
        
        
        public EGameRoomState gameState;


        public int gameBackgRoundSoundId;

        /// <summary>
        /// Starts true; nothing in this class changes it.
        /// </summary>
        public bool isCanShoot=true;


        public virtual void startGame() {
            
        }

        public virtual void packStartHandle(string playIndex,int objectType,int colorType) {
            
        }
        
        public virtual void shootFinishCalculate(string playIndex,int fangkuaiId ,string fangkuaiIndexStr,int objectType,int colorType) {
            
        }

        public virtual void shootFinishCalculateForProp(bool isNoticeFinish,string playIndex,int fangkuaiId ,string fangkuaiIndexStr,string chaosOrientationIndex,int objectType,int colorType) {
            
        }

        public virtual void countDownFinish(string playIndex) {
            
        }
        
        
        public void setGameState(EGameRoomState state){

            gameState = state;

        }
        /// <summary>
        /// Virtual so subclasses can report a different state, while setGameState always writes the
        /// field directly.
        /// </summary>
        public virtual EGameRoomState getGameState(){

            return gameState;

        }




        public GameObject getSkinEffetPrefab(int skinId,ECommonEffectName effetName){
			// The path is Game/Effect/Skin<id>/<effect>/Prefab/<effect>. For example, skin 10002
			// with an effect named X loads "Game/Effect/Skin10002/X/Prefab/X". Resources.Load
			// returns null when no asset sits at that path.
			if (skinId == 10001) {
				return Resources.Load <GameObject> ("Game/Effect/Skin10001/"+effetName.ToString()+"/Prefab/" + effetName.ToString());
			} else {
				return Resources.Load <GameObject> ("Game/Effect/Skin"+skinId+"/"+effetName.ToString()+"/Prefab/" + effetName.ToString());
			}
        }



        public GameObject getPropEffetPrefab(EPropsEffectName effetName){
			
			return Resources.Load <GameObject> ("Game/Effect/Props/"+effetName.ToString()+"/Prefab/" +effetName.ToString());
        }



        public Transform playSkinEffet(string poolName,Transform parent,bool play = true) {

			// The pool result is used without a null check; getObjectFromPool is the helper that
			// returns null when the pool gives nothing.
			Transform effect = ObjectPoolManager.Instance.Get (poolName).transform;
			// The name doubles as the pool key, because destoryEffet releases by effect.name, so
			// renaming the object elsewhere would send it to the wrong pool.
			effect.name = poolName;
			if (parent != null) {
				// Passing false keeps the prefab's local position, rotation and scale, so the
				// effect sits relative to the parent rather than keeping its world placement.
				effect.SetParent (parent, false);
			}
			if (play) {
				// Expects the ParticleSystem on the first child; a pooled object with no children
				// would make GetChild(0) throw.
				ParticleSystem ps = effect.GetChild (0).GetComponent <ParticleSystem>();
				ps.Play ();
			}
			return effect;

        }

       /// <summary>
       /// Unlike playSkinEffet, the play flag is not read here, so the caller starts any particles
       /// itself.
       /// </summary>
       public Transform playPropsEffet(string poolName, Transform parent, bool play = true) {

           Transform effect = ObjectPoolManager.Instance.Get(poolName).transform;

           effect.name = poolName;

           if (parent != null) {

               effect.SetParent(parent, false);

           }
           return effect;

       }


       /// <summary>
       /// Places the effect at a world position and leaves its current parent unchanged.
       /// </summary>
       public Transform playPropsEffet(string poolName, Vector3 vector, bool play) {

           Transform effect = ObjectPoolManager.Instance.Get(poolName).transform;

           effect.name = poolName;

           effect.position = vector;

           return effect;

       }



        public Transform getObjectFromPool(string poolName, Transform parent) {

            var obj = ObjectPoolManager.Instance.Get(poolName);
            if (obj == null)
            {
                return null;
            }
            Transform effect = obj.transform;

            effect.name = poolName;
            if (parent != null) {
                effect.SetParent(parent, false);

            }
            return effect;

        }


        /// <summary>
        /// Null is ignored. The effect's name must still match the pool it came from.
        /// </summary>
        public void destoryEffet(Transform effect){
			if (effect != null) {
				ObjectPoolManager.Instance.Release (effect.name, effect.gameObject);
			}
        }


        public void OnTurnBegins(int turn)
        {
            
        }

        /// <summary>
        /// Only logs the completed turn number.
        /// </summary>
        public void OnTurnCompleted(int obj)
        {
            Debug.Log("OnTurnCompleted: " + obj);

        }

        public void OnPlayerMove(PhotonPlayer photonPlayer, int turn, object move)
        {
            Debug.Log("OnPlayerMove: " + photonPlayer + " turn: " + turn + " action: " + move);
            throw new NotImplementedException();
        }

        public void OnPlayerFinished(PhotonPlayer photonPlayer, int turn, object move)
        {
            // Only logs; no state changes when a player finishes a turn.
            Debug.Log("OnTurnFinished: " + photonPlayer + " turn: " + turn + " action: " + move);


        }

        public void OnTurnTimeEnds(int obj)
        {

        }
    }
