/*
 * Prepares a battle as a step-driven process. Processing is called repeatedly and advances State
 * through connecting, loading and a final handoff, pausing at each stage until a "Continue"
 * command arrives over the communicator. Before connecting it can shuffle either deck; network
 * modes then connect and wait, while Quest and Tutorial go straight to loading. Loading runs as a
 * coroutine on the GameEngine that prepares the data singletons, pools card, background and
 * partner images, picks battle music and builds both players in the data Manager, then reports
 * back by sending a "State"/"Wait" command. The next process name comes from the "Next" argument
 * and is handed over at the End step.
 */
using Revolve.DataContainer;
using Revolve.Utility;
using Revolve.Utility.MonoBehaviour;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UniRx;
namespace Game.Battle {
    public class Entry : Core.Process.Behavior {
        /// <summary>
        /// Steps run in declaration order, and Processing moves between them only by incrementing
        /// State, so reordering these members changes the flow.
        /// </summary>
        private enum Step {
            Init,
            Connect,
            Load,
            EndWait,
            End
        }

        /// <summary>
        /// Name of the process to hand over to at End. It stays null when no "Next" argument was
        /// injected, and End then keeps returning Break.
        /// </summary>
        private string nextProcess;
        /// <summary>
        /// Face kinds that LoadPartnerImage loads for each partner, each pooled under
        /// "{controller}/{kind}".
        /// </summary>
        private readonly int[] LoadPartnerFace = new int[] {
            1,
            3,
            5
        };
        /// <summary>
        /// True while a step has sent its request and is waiting for a reply; only a "Continue"
        /// command clears it.
        /// </summary>
        private bool wait;
        private bool isInit = false;
        private Step State;
        /// <summary>
        /// Resets the state machine so that the next Processing call starts again from Init with no
        /// pending wait.
        /// </summary>
        protected internal override void Setup() {
            base.Setup();
            wait = false;
            isInit = false;
            State = Step.Init;
        }
        /// <summary>
        /// Each call runs the waiting check once and then every step block whose State matches, in
        /// order, so a step that advances State lets the following block run in the same call. For
        /// example, in Quest mode the first call goes from Init through Connect to Load and starts
        /// loading, while in other modes it stops at Connect after connecting.
        /// </summary>
        protected internal override ProcessResult Processing(Core.Process.ProcessingParam param) {
            var battleData = SingletonMonoBehaviour<GameEngine>.Instance.BattleData;
            ProcessResult result = ProcessResult.Running;
            // Init has no work of its own and is skipped at once, so Connect runs on the first
            // call.
            if (State == Step.Init) ++State;
            // A received "Continue" advances past the step that started the wait and clears the
            // flag, so the next step's block below runs in this same call. Any other command is
            // read and dropped while waiting.
            if (wait) {
                result = ProcessResult.Break;
                if (param.communicator.HasCommand) {
                    string commandText = param.communicator.GetCommand();
                    var commandObject = new Core.Command.Communication.JSONCommunicateObject();
                    commandObject.ConvertFromJson(commandText);
                    if (commandObject.name == "Continue") {
                        ++State;
                        wait = false;
                    }
                }
            }
            // Still waiting: the step that started the wait does not run again.
            if (wait) return result;
            if (State == Step.Connect) {
                // Ordering by a fresh Guid per card gives a random permutation. The shuffled list
                // replaces the stored deck before loading reads it, so image loading and player
                // setup both see the shuffled order.
                if (battleData.UserDeckCardList != null && SingletonMonoBehaviour<GameEngine>.Instance.BattleData.IsUserShuffle) {
                    battleData.SetUserDeckCardList(battleData.UserDeckCardList.OrderBy(x => System.Guid.NewGuid()).ToList());
                }
                if (battleData.EnemyDeckCardList != null && SingletonMonoBehaviour<GameEngine>.Instance.BattleData.IsEnemyShuffle) {
                    battleData.SetEnemyDeckCardList(battleData.EnemyDeckCardList.OrderBy(x => System.Guid.NewGuid()).ToList());
                }
                // Only modes other than Quest and Tutorial connect to the network and then wait
                // for "Continue". Quest and Tutorial call Destory on the network engine instead
                // and fall through to Load in this same call.
                if (battleData.BattleMode != BattleDataContainer.BattleModeEnum.Quest && battleData.BattleMode != BattleDataContainer.BattleModeEnum.Tutorial) {
                    PhotonSingleton<NetworkEngine>.Instance.Connect();
                    wait = true;
                    result = ProcessResult.Break;
                } else {
                    PhotonSingleton<NetworkEngine>.Instance.Destory();
                    ++State;
                }
            }
            if (State == Step.Load) {
                // Loading runs as a GameEngine coroutine, outside Processing; this step only
                // starts it and waits. When the coroutine finishes, the callback sends a "State"
                // command named "Wait" with a Time of "0.01". The "Continue" that answers it moves
                // the process on to EndWait.
                SingletonMonoBehaviour<GameEngine>.Instance.StartCoroutine(LoadingData(battleData, delegate () {
                    UnityEngine.Debug.Log("End Loading");
                    var commandObject = new Core.Command.Communication.JSONCommunicateObject();
                    commandObject.SetName("State");
                    commandObject.SetValue("Name", "Wait");
                    commandObject.SetValue("Time", "0.01");
                    param.communicator.Send(commandObject.ConvertToJson());
                }));
                wait = true;
                result = ProcessResult.Break;
            }
            // Asks the other side to enter "Setup" and waits; the "Continue" that answers it moves
            // the process to End.
            if (State == Step.EndWait) {
                Core.Command.Communication.JSONCommunicateObject commandObject = new Core.Command.Communication.JSONCommunicateObject();
                commandObject.SetName("State");
                commandObject.SetValue("Name", "Setup");
                param.communicator.Send(commandObject.ConvertToJson());
                wait = true;
                result = ProcessResult.Break;
            }
            // Hands over the injected process name. With no name, End keeps returning Break
            // instead of finishing.
            if (State == Step.End) {
                param.nextProcess = nextProcess;
                result = string.IsNullOrEmpty(param.nextProcess) ? ProcessResult.Break : ProcessResult.Finish;
            }
            return result;
        }

        /// <summary>
        /// Reads the optional "Next" argument. If the argument is absent, any earlier value of
        /// nextProcess is kept.
        /// </summary>
        public override void ArgumentsInjection(Core.DependencyInjection.Arguments args) {
            var next = args.GetValue("Next");
            if (next != null) {
                nextProcess = next.ValueToString();
            }
        }

        /// <summary>
        /// Builds one card data object from the factory's "Card" template, stores index as its
        /// DataId and copies the model's common card data into it field by field. Returns null when
        /// the model yields no common data.
        /// </summary>
        Core.Data.Object SetMonserData(Revolve.Models.CardModel model, int index) {
            var commonData = model.ToCommonCardData();
            if (commonData == null) {
                return null;
            }
            var card = Core.Utility.Singleton<Core.Data.Factory>.Instance.Generate("Card", 0);
            var dId = card.GetValue("DataId");
            dId.Overwrite(new Core.Data.Value.Integer(index));
            var gimmiSkill = commonData.GimmicSkill;
            // A null or empty gimmick skill is stored as "dummy", so the Gimmick field is never
            // left empty.
            if (string.IsNullOrEmpty(gimmiSkill)) {
                gimmiSkill = "dummy";
            }
            // Most fields are replaced with new typed values. Level and Power are Buff values, so
            // their MasterValue is assigned instead.
            card.GetValue("Id").Overwrite(new Core.Data.Value.String(commonData.Id));
            card.GetValue("Image").Overwrite(new Core.Data.Value.String(commonData.ImageId));
            // Silhouette and BasePower are fetched with SafeGetValue, which takes a type name and
            // a default, unlike the other fields, which are read with GetValue.
            card.SafeGetValue("Silhouette", "string", "0xffffff").Overwrite(new Core.Data.Value.String(commonData.SilhouetteColor));
            card.GetValue("Name").Overwrite(new Core.Data.Value.String(commonData.Name));
            card.GetValue("Element").Overwrite(new Core.Data.Value.Enum.Element(commonData.Element));
            card.GetValue("Race").Overwrite(new Core.Data.Value.Enum.Race(commonData.Race));
            (card.GetValue("Level") as Core.Data.Value.Buff).MasterValue = commonData.Level;
            card.GetValue("ChgCost").Overwrite(new Core.Data.Value.Integer(commonData.ChgCost));
            card.GetValue("AtkCost").Overwrite(new Core.Data.Value.Integer(commonData.AtkCost));
            (card.GetValue("Power") as Core.Data.Value.Buff).MasterValue = commonData.Power;
            // BasePower keeps a plain integer copy of the master power that was assigned to the
            // Power buff just above.
            card.SafeGetValue("BasePower", "int", "0").Overwrite(new Core.Data.Value.Integer(commonData.Power));
            card.GetValue("AtkCount").Overwrite(new Core.Data.Value.Integer(commonData.AtkCount));
            card.GetValue("Reach").Overwrite(new Core.Data.Value.Integer(commonData.Reach));
            card.GetValue("AttackPriority").Overwrite(new Core.Data.Value.Integer(commonData.AttackPriority));
            card.GetValue("AntiBattleDestruction").Overwrite(new Core.Data.Value.Integer(commonData.AntiBattleDestruction));
            card.GetValue("Anima").Overwrite(new Core.Data.Value.String(commonData.AnimaSkill));
            card.GetValue("TimingA").Overwrite(new Core.Data.Value.String(commonData.AnimaTiming));
            card.GetValue("DescA").Overwrite(new Core.Data.Value.String(commonData.AnimaDesc));
            card.GetValue("Gimmick").Overwrite(new Core.Data.Value.String(gimmiSkill));
            card.GetValue("TimingG").Overwrite(new Core.Data.Value.String(commonData.GimmickTiming));
            card.GetValue("DescG").Overwrite(new Core.Data.Value.String(commonData.GimmickDesc));
            card.GetValue("Reality").Overwrite(new Core.Data.Value.Integer(commonData.Reality));
            card.GetValue("EffectId").Overwrite(new Core.Data.Value.Integer(commonData.EffectId));
            return card;
        }

        /// <summary>
        /// Creates the player object named after id under the Manager and fills its Library with
        /// cards built from library. It then sets life, name, voice, image and leader card, and
        /// finally loads the partner images. When partnerDataModel is null, fixed defaults are used
        /// and battleUserDataModel is not read at all.
        /// </summary>
        private IEnumerator AddPlayer(Core.Data.Manager manager, GameEngine.ControllerType id,
            Revolve.Models.PartnerDataModel partnerDataModel, BattleUserDataModel battleUserDataModel, string LeaderCard, Revolve.Models.CardModel[] library) {
            string name = GetPlayerName(id);
            string voice = "01_Minato";
            string PartnerId = "partner_001";
            string CostumeId = "001";
            string convenient = "005";
            string disfavour = "003";
            string userName = string.Empty;
            if (partnerDataModel != null) {
                name = partnerDataModel.ModelData.Name;
                voice = partnerDataModel.ModelData.BattleVoiceName;
                PartnerId = partnerDataModel.ModelData.PartnerId;
                CostumeId = battleUserDataModel.PartnerCostumeId;
                userName = battleUserDataModel.UserName;
                convenient = partnerDataModel.ModelData.Convenient;
                disfavour = partnerDataModel.ModelData.Disfavour;
            }
            // An empty user name falls back to the controller's enum name, for example
            // "PlayerOne".
            if (string.IsNullOrEmpty(userName)) {
                userName = id.ToString();
            }
            var cardManager = manager.GetObject("Game/Card");
            string idText = id.ToString();
            manager.Set(idText, "Player", 0);
            Core.Data.Object mine = manager.GetObject(idText);
            Core.Data.Object myLibrary = mine.GetObject("Library");
            // Each card's DataId is the number of objects Game/Card holds at that moment. The same
            // card is injected under that id into both this player's Library and Game/Card, so ids
            // for both players come from one shared count.
            for (int i = 0; i < library.Length; ++i) {
                Core.Data.Object card = SetMonserData(library[i], cardManager.ObjectCount);
                var dataId = card.GetValue("DataId");
                card.GetValue("HostName").Overwrite(new Core.Data.Value.String(idText));
                myLibrary.InstanceInjection(dataId.ValueToString(), card);
                cardManager.InstanceInjection(dataId.ValueToString(), card);
            }
            mine.GetValue("CurGmkSetCnt").Overwrite(new Core.Data.Value.Integer(0));
            // The discard count starts from the player's own DiscardSetCnt value, and the gimmick
            // count starts from zero.
            mine.GetValue("CurDiscardSetCnt").Overwrite(mine.GetValue("DiscardSetCnt"));
            mine.GetValue("Name").Overwrite(new Core.Data.Value.String(name));
            int lifePoint = 0;
            int StartlifePoint=0;
            // On a continue (ContinueCount above zero), Life starts at the continued value while
            // MaxLife keeps the normal one. For example, PlayerLifePoint 20 and
            // ContinuePlayerLifePoint 8 give Life 8 and MaxLife 20. Without a continue both are
            // equal, and any other controller type leaves both at 0.
            switch (id) {
                case GameEngine.ControllerType.PlayerOne:
                    if (SingletonMonoBehaviour<GameEngine>.Instance.BattleData.ContinueCount > 0) {
                        lifePoint = SingletonMonoBehaviour<GameEngine>.Instance.BattleData.PlayerLifePoint;
                        StartlifePoint = SingletonMonoBehaviour<GameEngine>.Instance.BattleData.ContinuePlayerLifePoint;
                    }
                    else {
                        StartlifePoint = lifePoint = SingletonMonoBehaviour<GameEngine>.Instance.BattleData.PlayerLifePoint;
                    }
                    break;
                case GameEngine.ControllerType.PlayerTwo:
                    if (SingletonMonoBehaviour<GameEngine>.Instance.BattleData.ContinueCount > 0) {
                        lifePoint = SingletonMonoBehaviour<GameEngine>.Instance.BattleData.EnemyLifePoint;
                        StartlifePoint = SingletonMonoBehaviour<GameEngine>.Instance.BattleData.ContinueEnemyLifePoint;
                    }
                    else {
                        StartlifePoint = lifePoint = SingletonMonoBehaviour<GameEngine>.Instance.BattleData.EnemyLifePoint;
                    }
                    break;
            }
            mine.GetValue("Life").Overwrite(new Core.Data.Value.Integer(StartlifePoint));
            mine.GetValue("MaxLife").Overwrite(new Core.Data.Value.Integer(lifePoint));
            mine.GetValue("Voice").Overwrite(new Core.Data.Value.String(voice));
            mine.GetValue("Image").Overwrite(new Core.Data.Value.String(PartnerId));
            mine.GetValue("LeaderCard").Overwrite(new Core.Data.Value.String(LeaderCard));
            mine.GetValue("UserName").Overwrite(new Core.Data.Value.String(userName));
            // Passes LeaderCard through as given.
            mine.GetObject("System").GetValue("RestrictAttackAnima").Overwrite(new Core.Data.Value.Integer(1));
            // Partner images are loaded after the player data is set, and this coroutine ends only
            // once they are pooled.
            yield return SingletonMonoBehaviour<GameEngine>.Instance.StartCoroutine(LoadPartnerImage(
                id,
                PartnerId,
                CostumeId,
                convenient,
                disfavour
            ));
            yield return 0;
        }

        /// <summary>
        /// Returns one of two fixed labels: the first when playerType is the controller registered
        /// as "Mine", the second otherwise.
        /// </summary>
        private string GetPlayerName(GameEngine.ControllerType playerType) {
            GameEngine.ControllerType playerId = SingletonMonoBehaviour<GameEngine>.Instance.GetControllerType("Mine");
            if (playerId == playerType) {
                return "自分";
            }
            return "相手";
        }

        /// <summary>
        /// Runs the whole battle load in order: data singletons, card images, music and background,
        /// drop images, players, then the skill, gimmick and enchant maps. It calls act only after
        /// all of them, and Processing relies on that callback to report that loading has ended.
        /// </summary>
        private IEnumerator LoadingData(BattleDataContainer battleData, System.Action act) {
            UnityEngine.Debug.Log("Start Loading");
            yield return 0;

            // Enumerate and Factory are set up once and then kept. When Factory was already set
            // up, the Manager singleton is destroyed instead, before Manager.Instance is read
            // below.
            if (!Core.Utility.Singleton<Core.Data.Enumerate>.Instance.IsSetup) {
                yield return Core.Utility.Singleton<Core.Data.Enumerate>.Instance.Setup("DIEnumerateMap").StartAsCoroutine();
            }
            if (!Core.Utility.Singleton<Core.Data.Factory>.Instance.IsSetup) {
                yield return Core.Utility.Singleton<Core.Data.Factory>.Instance.Setup("DIDataMap").StartAsCoroutine();
            }
            else {
                Core.Utility.Singleton<Core.Data.Manager>.Destroy();
            }
            while (!SingletonMonoBehaviour<GameEngine>.Instance.IsStarted) yield return 0;
            FadeSceneTransition.Instance.UpdateProgress(0.1f);

            var manager = Core.Utility.Singleton<Core.Data.Manager>.Instance;

            // Collects each distinct image id from both decks in first-seen order. The Where
            // filter checks keys lazily while the loop adds to it, so repeats inside the same deck
            // are dropped too. For example, image ids A, B, A and then B, C give keys A, B, C.
            List<string> keys = new List<string>();
            foreach (var imageId in battleData.UserDeckCardList.Select((Revolve.Models.CardModel cardModel) => cardModel.ToCommonCardData().ImageId)
                .Where(result => !keys.Exists(x => result == x))) {
                keys.Add(imageId);
            }
            foreach (var imageId in battleData.EnemyDeckCardList.Select((Revolve.Models.CardModel cardModel) => cardModel.ToCommonCardData().ImageId)
                .Where(result => !keys.Exists(x => result == x))) {
                keys.Add(imageId);
            }
            UnityEngine.GameObject imagePool = new UnityEngine.GameObject("ImagePool");
            imagePool.AddComponent<ImagePool>();
            FadeSceneTransition.Instance.UpdateProgress(0f);
            // For each key, the Anima texture and the small thumbnail are pooled under
            // "Anima/{key}" and "ThumbSmall/{key}". Progress is reported after each key as i /
            // count, for example 0, 0.25, 0.5, 0.75 for four keys, and is set to 1 after the loop.
            for (int i = 0;i < keys.Count; ++i) {
                string key = keys[i];
                string dPath = string.Format("Anima/{0}", key);
                string sPath = string.Format("ThumbSmall/{0}", key);
                UnityEngine.Debug.Log("LoadImage:" + key);
                yield return SingletonMonoBehaviour<GameEngine>.Instance.StartCoroutine(Revolve.Utility.Resource.AssetBundleHelper.Card.LoadAnima(key,
                    d => {
                        SingletonMonoBehaviour<ImagePool>.Instance.AddTextureDirect(dPath, d.texture);
                    }
                ));
                yield return SingletonMonoBehaviour<GameEngine>.Instance.StartCoroutine(Revolve.Utility.Resource.AssetBundleHelper.Card.LoadThumbSmall(key,
                    s => {
                        SingletonMonoBehaviour<ImagePool>.Instance.AddSpriteDirect(sPath, s);
                    }
                ));
                FadeSceneTransition.Instance.UpdateProgress((float)i / keys.Count);
            }
            FadeSceneTransition.Instance.UpdateProgress(1f);
            yield return 0;
            // When no battle field is set, a background and a music set are chosen. The built-in
            // BGM defaults are replaced by a master entry picked at random from the
            // comma-separated "multi_bgm_ids" define when that id exists. For example, "4,9" picks
            // 4 or 9; a non-numeric entry makes int.Parse throw.
            if (SingletonMonoBehaviour<GameEngine>.Instance.BattleData.BattleFieldData == null) {
                var multiBgmData = new Revolve.ModelData.MasterMultiBgmData {
                    BattleBgm = Assets.CRISoundPlayer.BgmTypeEnum.BGM_03.ToString(),
                    MultiConvenientBgm = Assets.CRISoundPlayer.BgmTypeEnum.BGM_13.ToString(),
                    MultiDisfavourBgm = Assets.CRISoundPlayer.BgmTypeEnum.BGM_15.ToString()
                };
                var bgms = Revolve.Models.MasterDefineModel.GetDefineData("multi_bgm_ids");
                if (!string.IsNullOrEmpty(bgms)) {
                    var bgmList = bgms.Split(',');
                    // UnityEngine.Random.Range with ints excludes the maximum, so every index of
                    // the list can be picked.
                    int selectedIndex = UnityEngine.Random.Range(0, bgmList.Length);
                    int id = int.Parse(bgmList[selectedIndex]);
                    var bgmModels = Revolve.Models.MasterMultiBgmModel.GetAllModel();
                    var bgmData = bgmModels.FirstOrDefault(x => x.ModelData.Id == id);
                    if (bgmData != null) {
                        multiBgmData = bgmData.ModelData;
                    }
                }
                
                SingletonMonoBehaviour<GameEngine>.Instance.BattleData.SetBattleFieldData(new Revolve.DataContainer.BattleFieldDataModel {
                    Bg = "bg_011",
                    Bgm = multiBgmData.BattleBgm,
                    ConvenientBgm = multiBgmData.MultiConvenientBgm,
                    DisfavourBgm = multiBgmData.MultiDisfavourBgm
                });

            }
            // The background is pooled under "BG", whether it was chosen above or was already
            // present.
            yield return SingletonMonoBehaviour<GameEngine>.Instance.StartCoroutine(Revolve.Utility.Resource.AssetBundleHelper.Adv.LoadBg(battleData.BattleFieldData.Bg,
                d => {
                    SingletonMonoBehaviour<ImagePool>.Instance.AddTextureDirect("BG", d);
                }
            ));
            // Every gold type image is pooled, one at a time.
            var dropMaster = Revolve.Models.MasterGoldTypeModel.GetAllModel();
            foreach (var drop in dropMaster) {
                yield return SingletonMonoBehaviour<GameEngine>.Instance.StartCoroutine(SingletonMonoBehaviour<ImagePool>.Instance.AddTexture(drop.ModelData.ImagePath));
            }
            UnityEngine.Debug.Log("MineDeck:" + Newtonsoft.Json.JsonConvert.SerializeObject(battleData.UserDeckCardList.Select(x => x.ModelData.CardId).ToArray()));
            UnityEngine.Debug.Log("OpDeck:" + Newtonsoft.Json.JsonConvert.SerializeObject(battleData.EnemyDeckCardList.Select(x => x.ModelData.CardId).ToArray()));
            manager.Set("Game", "Game", 0);
            // one is true unless battleData.Controller is PlayerTwo. When one is true, PlayerOne
            // gets the user's partner, user data, leader card and deck, and PlayerTwo gets the
            // enemy's; otherwise the two sides swap. PlayerOne is added first, so its cards take
            // the lower ids.
            bool one = battleData.Controller != GameEngine.ControllerType.PlayerTwo;
            yield return SingletonMonoBehaviour<GameEngine>.Instance.StartCoroutine(AddPlayer(manager, GameEngine.ControllerType.PlayerOne, one ? battleData.PartnerData : battleData.EnemyPartnerData, one ? battleData.UserData : battleData.EnemyData, one ? battleData.UserLeaderCardId : battleData.EnemyLeaderCardId, (one ? battleData.UserDeckCardList : battleData.EnemyDeckCardList).ToArray()));
            yield return SingletonMonoBehaviour<GameEngine>.Instance.StartCoroutine(AddPlayer(manager, GameEngine.ControllerType.PlayerTwo, one ? battleData.EnemyPartnerData : battleData.PartnerData, one ? battleData.EnemyData : battleData.UserData, one ? battleData.EnemyLeaderCardId : battleData.UserLeaderCardId, (one ? battleData.EnemyDeckCardList : battleData.UserDeckCardList).ToArray()));
            // The anima and trigger maps are set up together, and both must finish before the
            // enchant map is set up.
            yield return Observable.WhenAll(
                SkillProcess.Setup("10_AnimaMap"),
                GimmickProcess.Setup("20_TriggerMap")
            ).StartAsCoroutine();
            yield return EnchantProcess.Setup("30_EnchantMap").StartAsCoroutine();
            // Any earlier Game/Turn entry is removed and replaced by the PlayerOne object, and
            // TurnPlayer is set to match, so the turn state starts with PlayerOne.
            manager.RemoveObject("Game/Turn");
            manager.GetObject("Game").AddObject("Turn", manager.GetObject(GameEngine.ControllerType.PlayerOne.ToString()));
            Core.Utility.Singleton<Core.Data.Manager>.Instance.GetValue("Game/TurnPlayer").Overwrite(new Core.Data.Value.String(GameEngine.ControllerType.PlayerOne.ToString()));

            // The battle log is cleared and the BGM stopped before act runs, and act is what lets
            // Processing send its "Wait" command.
            SingletonMonoBehaviour<BattleLogUI>.Instance.Clear();
            SingletonMonoBehaviour<Assets.CRISoundPlayer>.Instance.BGMStop();

            act.Invoke();

        }

        /// <summary>
        /// Pools the partner's bust shots for each kind in LoadPartnerFace, then the convenient and
        /// disfavour kinds, the cut-in and the icon, all keyed by controller, for example
        /// "PlayerTwo/5" or "PlayerOne/convenient". convenient and disfavour are parsed as integer
        /// face kinds, so the defaults "005" and "003" become 5 and 3.
        /// </summary>
        private IEnumerator LoadPartnerImage(GameEngine.ControllerType controllerType, string partnerId, string costumeId, string convenient, string disfavour) {
            for (int j = 0; j < LoadPartnerFace.Length; j++) {
                int faceKind = LoadPartnerFace[j];
                yield return Revolve.Utility.Resource.AssetBundleHelper.Partner.LoadIngameBustshot(partnerId, costumeId, faceKind, s => {
                    SingletonMonoBehaviour<ImagePool>.Instance.AddSpriteDirect(string.Format("{0}/{1}", controllerType, faceKind), s);
                });
            }

            yield return Revolve.Utility.Resource.AssetBundleHelper.Partner.LoadIngameBustshot(partnerId, costumeId, int.Parse(convenient), s => {
                SingletonMonoBehaviour<ImagePool>.Instance.AddSpriteDirect(string.Format("{0}/convenient", controllerType), s);
            });

            yield return Revolve.Utility.Resource.AssetBundleHelper.Partner.LoadIngameBustshot(partnerId, costumeId, int.Parse(disfavour), s => {
                SingletonMonoBehaviour<ImagePool>.Instance.AddSpriteDirect(string.Format("{0}/disfavour", controllerType), s);
            });

            // The cut-in always uses costume "001", not costumeId.
            yield return Revolve.Utility.Resource.AssetBundleHelper.Partner.LoadCutin(partnerId, "001", s => {
                SingletonMonoBehaviour<ImagePool>.Instance.AddSpriteDirect(string.Format("{0}/Cutin", controllerType), s);
            });
            yield return SingletonMonoBehaviour<GameEngine>.Instance.StartCoroutine(Revolve.Utility.Resource.AssetBundleHelper.Partner.LoadThumbnail(partnerId, costumeId, s => {
                SingletonMonoBehaviour<ImagePool>.Instance.AddSpriteDirect(string.Format("{0}/Icon", controllerType), s);
            }
            ));

        }
    }
}
