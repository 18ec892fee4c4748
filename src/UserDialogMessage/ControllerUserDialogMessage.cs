/*
 * Shows yes/no prompts through one UIUserDialogMessage panel and runs the matching accept or
 * cancel callback when a button is pressed. Prompt texts and sprites are built once in Start, in
 * Russian or Chinese depending on StaticData.RUL. Low health and low armor prompts come from the
 * player's health events, throttled by a cooldown and shown only when an ad is loaded and the
 * bonus isn't active. The remaining prompts are raised by callers with their own callbacks. The
 * last prompt shown owns OnAccept and OnCancel.
 */
using System;
using UnityEngine;

namespace UserDialogMessage
{
    public class ControllerUserDialogMessage : MonoBehaviour
    {
        /// <summary>
        /// Процент жизни при котором появится сообщение
        /// </summary>
        public int ProcentHPForExtraHelp = 30;
        /// <summary>
        /// Threshold as a percent of maximum armor, used the same way as ProcentHPForExtraHelp is
        /// for health.
        /// </summary>
        public int ProcentArmorForExtraHelp = 30;
        /// <summary>
        /// Minimum seconds between two automatic prompts of the same kind.
        /// </summary>
        public float TimeToNextExtraHelp = 30f;

        #region Контроллер умного сообщения пользователю

        public static ControllerUserDialogMessage I;
        public UIUserDialogMessage UIUserDialogMessagePanel;
        /// <summary>
        /// Callbacks of whichever prompt was shown last; every new prompt overwrites them.
        /// </summary>
        private Action OnAccept;
        private Action OnCancel;
        /// <summary>
        /// Time.time before which no new automatic prompt of that kind appears. Both start at 0, so
        /// the first low reading can prompt at once.
        /// </summary>
        private float timeToNextExtraHelpHP;
        private float timeToNextExtraHelpArmor;

        private UserDialogMessageControllerParams healthParams;
        private UserDialogMessageControllerParams armorParams;
        private UserDialogMessageControllerParams deathParams;
        private UserDialogMessageControllerParams missionFailParams;
        private UserDialogMessageControllerParams addMoneyParams;

        #endregion

        private void Awake ()
        {
            I = this;
        }

        /// <summary>
        /// InitMessages runs in Start rather than Awake because it needs PlayerController.I, which
        /// is assigned in PlayerController.Awake.
        /// </summary>
        private void Start ()
        {
            UIUserDialogMessagePanel.ButtonStatus += OnButtonsStatus;           
            InitMessages(); 
            
        }		


        private void Update ()
        {
	
        }

        /// <summary>
        /// Shows a caller-built prompt; its callbacks replace the current ones.
        /// </summary>
        public void SetUserDialogMessage (UserDialogMessageControllerParams paramets)
        {
            OnAccept = paramets.OnAccept;
            OnCancel = paramets.OnCancel;
            UIUserDialogMessagePanel.SetParameters (paramets.UIParams);
        }

        void OnButtonsStatus (bool status)
        {
            // The panel reports true for accept and false for cancel. A null callback simply does
            // nothing.
            if (status)
            {
                if (OnAccept != null)
                {
                    OnAccept ();
                }
            }
            else
            {
                if (OnCancel != null)
                {
                    OnCancel ();
                }
            }
        }

        void InitMessages()
        {
            // Subscribes straight to the player's HealthController, so PlayerController.I and its
            // PlayerTarget must exist by now.
            PlayerController.I.PlayerTarget.LifeControl.OnChangeHealth += OnChangeHealth;
            PlayerController.I.PlayerTarget.LifeControl.OnChangeArmor += OnChangeArmor;
            // Only the health and armor prompts carry their own accept action, which activates the
            // matching bonus. The other prompts get their callbacks from their callers.
            healthParams = new UserDialogMessageControllerParams()
            {
                UIParams = new UserDialogMessageUIParams(){
                    main = StaticData.RUL ? "Мало здоровья":"生命低",
                    cancel = StaticData.RUL ? "Отмена":"取消",
                    accept = StaticData.RUL ? " +50 ХП" : " +50 生命",
                    mainSprite = SpriteData.I.Health,
                    cancelSprite = null,
                    acceptSprite = SpriteData.I.AdVideoWatch,
                },
                OnAccept = () => { BonusController.Instance.ActiveBonusByID(GiftType.HEALTH);},
            };

            armorParams = new UserDialogMessageControllerParams()
            {
                UIParams = new UserDialogMessageUIParams()
                {
                    main = StaticData.RUL ? "Мало брони":"子弹不足",
                    cancel = StaticData.RUL ? "Отмена":"取消",
                    accept = StaticData.RUL ? " +50 брони":" 免费获取30子弹",
                    mainSprite = null,
                    cancelSprite = null,
                    acceptSprite = SpriteData.I.AdVideoWatch,
                },
                OnAccept = () => { BonusController.Instance.ActiveBonusByID(GiftType.ARMOR);},
            };

            deathParams = new UserDialogMessageControllerParams()
            {
                UIParams = new UserDialogMessageUIParams()
                {						
                    main = StaticData.RUL ? "Ты погиб.\n Продолжить?":"游戏失败,继续?", 
                    cancel = StaticData.RUL? "Рестарт":"-200钱", 
                    accept = StaticData.RUL ? "免费":"免费", 
                    mainSprite = null,
                    cancelSprite = SpriteData.I.Restart,
                    acceptSprite = SpriteData.I.Restart,
                },
            };
            missionFailParams = new UserDialogMessageControllerParams()
            {
                UIParams = new UserDialogMessageUIParams()
                {						
                    main = StaticData.RUL ? "Миссия провалена.\n Продолжить?":"任务失败. 继续?", 
                    cancel = StaticData.RUL ? "":"", 
                    accept = StaticData.RUL ? "":"", 
                    mainSprite = null,
                    cancelSprite = SpriteData.I.Restart,
                    acceptSprite = SpriteData.I.AdVideoWatch,
                },
            };
            addMoneyParams = new UserDialogMessageControllerParams()
            {
                UIParams = new UserDialogMessageUIParams()
                {						
                    main = StaticData.RUL ? "Бесплатно 200 денег":"免费获取200金钱", 
                    cancel = StaticData.RUL ? "Отмена":"取消", 
                    accept = StaticData.RUL ? "Бесплатно":"免费", 
                    mainSprite = null,
                    cancelSprite = null,
                    acceptSprite = SpriteData.I.AdVideoWatch,
                },
              
            };
        }

        void OnChangeHealth (int cur, int max)
        {
            // Fires only while the player is alive and below the threshold. The math is integer,
            // multiplying before dividing: a maximum of 100 at 30 percent gives 3000/100 = 30, so
            // 29 triggers and 30 does not.
            if (cur > 0 && cur < max * ProcentHPForExtraHelp / 100)
            {
                if (timeToNextExtraHelpHP < Time.time)
                {
                    // The cooldown starts before the remaining checks. If no ad is loaded, it is
                    // reset to now so a later health change can try again.
                    timeToNextExtraHelpHP = Time.time + TimeToNextExtraHelp;
                    // No prompt while the health bonus is already active, but the cooldown still
                    // runs.
                    if (!BonusController.Instance.CheckBonusByID (GiftType.HEALTH)) {
                        healthParams.UIParams.isAccept = Advertising.AdCernel.IsLoadedRewardedVideoOrInterstitial();
                        if (healthParams.UIParams.isAccept) {
                            OnAccept = healthParams.OnAccept;
                            OnCancel = healthParams.OnCancel;
                            UIUserDialogMessagePanel.SetParameters(healthParams.UIParams);
                        } else
                            timeToNextExtraHelpHP = Time.time;
                    }
                }
            }
        }

        void OnChangeArmor (int cur, int max)
        {
            // Same flow as OnChangeHealth, using the armor threshold, armor timer and armor bonus.
            if (cur > 0 &&  cur < max * ProcentArmorForExtraHelp / 100 )
            {
                if (timeToNextExtraHelpArmor < Time.time)
                {
                    timeToNextExtraHelpArmor = Time.time + TimeToNextExtraHelp;
                    if (!BonusController.Instance.CheckBonusByID (GiftType.ARMOR)) {
                        armorParams.UIParams.isAccept = Advertising.AdCernel.IsLoadedRewardedVideoOrInterstitial();
                        if (armorParams.UIParams.isAccept) {
                            OnAccept = armorParams.OnAccept;
                            OnCancel = armorParams.OnCancel;
                            UIUserDialogMessagePanel.SetParameters(armorParams.UIParams);
                        }else
                            timeToNextExtraHelpArmor = Time.time;
                    }
                }
            }
        }

        public void OnDeathPlayer (Action onAccept, Action onCancel)
        {
            OnAccept = onAccept;
            OnCancel = onCancel;
            deathParams.UIParams.isAccept = Advertising.AdCernel.IsLoadedRewardedVideoOrInterstitial();
            UIUserDialogMessagePanel.SetParameters (deathParams.UIParams);
            // Flags the death in MapsControl so that SetBtnPosLeave2 takes its death branch on the
            // next call.
            MapsControl.instance.isDeath = true;
        }

        public void SetBtnPosLeave2() {
            // Looks up the scene object named Accept by name. After a death it moves that object
            // to one fixed position and clears the flag; otherwise it uses the other position.
            Transform acceptBtn = GameObject.Find ("Accept").transform; 
            Debug.Log ("pos:" + acceptBtn.position);
            if (MapsControl.instance.isDeath) {
                acceptBtn.position = new Vector3 (3000, 3000, 3000);
                MapsControl.instance.isDeath = false;
            } else {
                acceptBtn.position = new Vector3 (1268.8f, 375, 0f);
            }
        }

        public void OnMissionFail (Action onAccept, Action onCancel)
        {
            OnAccept = onAccept;
            OnCancel = onCancel;
            // isAccept reflects whether an ad is ready at the moment the prompt is shown.
            missionFailParams.UIParams.isAccept = Advertising.AdCernel.IsLoadedRewardedVideoOrInterstitial();
            UIUserDialogMessagePanel.SetParameters (missionFailParams.UIParams);
        }

        public void OnArmorEmpty (Action onAccept, Action onCancel)
        {
            // Reuses the armor prompt's look, but the caller's callbacks replace the bonus action
            // for this showing.
            OnAccept = onAccept;
            OnCancel = onCancel;
            armorParams.UIParams.isAccept = Advertising.AdCernel.IsLoadedRewardedVideoOrInterstitial();
            UIUserDialogMessagePanel.SetParameters (armorParams.UIParams);
        }

        public void OnAddMoneyFree (Action onAccept, Action onCancel)
        {
            // The free-money prompt has no action of its own, so the result depends entirely on
            // the callbacks passed here.
            OnAccept = onAccept;
            OnCancel = onCancel;
            addMoneyParams.UIParams.isAccept = Advertising.AdCernel.IsLoadedRewardedVideoOrInterstitial();
            UIUserDialogMessagePanel.SetParameters (addMoneyParams.UIParams);
        }
    }
}
