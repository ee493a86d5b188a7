/*
 * Drives one side's battle-field animation. Setup caches that side's Anima card data, keyed by id.
 * Play shows the matching card in the BattleUiCardController and passes the id and win flag to the
 * Animator. Finish invokes the BattleSceneFieldFinish callback before hiding the field. Setup must
 * run before Play so that the lookup table is filled.
 */
using Core.Data;
using Revolve.Utility.MonoBehaviour;
using System;
using System.Collections.Generic;
using UnityEngine;

public class BattleSceneFieldController : MonoBehaviour
{
    //バトルアニメを表示するのに必要なコントロール
    [SerializeField]
    private BattleUiCardController animas = null;

    //ステート管理するアニメーションコントローラ
    [SerializeField]
    private Animator animator = null;

    //このフィールドに対応する側がOpかMineか
    [SerializeField]
    private string player;

    //演出対象となるカード一覧
    private Dictionary<string, Core.Data.Object> cardIdList = new Dictionary<string, Core.Data.Object>();

    public Action BattleSceneFieldFinish { get; set; }

    public void Setup()
    {
        //一覧を作る
        cardIdList.Clear();

        var ct = SingletonMonoBehaviour<GameEngine>.Instance.GetControllerType(this.player);

        //演出対象の取り出し
        var controller = Core.Utility.Singleton<Core.Data.Manager>.Instance.GetObject(ct.ToString());

        var anima = controller.GetObject("Anima");
        // The table is rebuilt from scratch on each Setup. A null key list leaves it empty, and
        // Add throws if the same key appears twice.
        var dataKeys = anima.GetObjectKeys();
        if (dataKeys != null)
        {
            foreach (var key in dataKeys)
            {
                var data = anima.GetObject(key);
                cardIdList.Add(key, data);
            }
        }
    }

    public void Play(int animaId, bool win)
    {
        // An id of -1 means no card: the card view is hidden, but the Animator still receives
        // Anima = -1 and the win flag. Any other id missing from the table throws
        // KeyNotFoundException.
        if (animaId != -1)
        {
            var anima = cardIdList[animaId.ToString()];
            this.animas.Setup(anima, null);
            this.animas.gameObject.SetActive(true);
        }
        else
        {
            this.animas.gameObject.SetActive(false);
        }

        this.gameObject.SetActive(true);

        animator.SetInteger("Anima", animaId);
        animator.SetBool("Win", win);
    }

    public string GetKey(int animaId)
    {
        var ct = SingletonMonoBehaviour<GameEngine>.Instance.GetControllerType(this.player);
        // For animaId 2 the result is the controller type's text followed by "/Anima/2", the same
        // shape of path that Setup reads from.
        return $"{ct.ToString()}/Anima/{animaId}";
    }

    public void Finish()
    {
        if (this.BattleSceneFieldFinish != null)
        {
            this.BattleSceneFieldFinish();
        }
        this.gameObject.SetActive(false);
    }
}
