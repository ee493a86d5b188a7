using System;
using Revolve.Models;
using UniRx;
using UnityEngine;

/// <summary>
/// カード絞り込み画面
/// </summary>
public class CardSortDialog : LANLEDOR.TransitionSystem.Dialog
{
    /// <summary>
    /// ソートオプション
    /// </summary>
    private CardModel.SortOption sortOption;
    public CardModel.SortOption SortOption {  get { return sortOption; } }

    /// <summary>
    /// ソートオプション更新ストリーム
    /// </summary>
    private Subject<CardModel.SortOption> sortOptionChangeStream = new Subject<CardModel.SortOption>();

    /// <summary>
    /// ソートオプション登録
    /// </summary>
    /// <param name="sort"></param>
    public void SetSortOption(CardModel.SortOption sort)
    {
        // Every call pushes the option to subscribers, even when it is unchanged.
        sortOption = sort;
        sortOptionChangeStream.OnNext(sortOption);
    }

    /// <summary>
    /// ソートオプション変更担ってのストリーム
    /// </summary>
    /// <returns></returns>
    public IObservable<CardModel.SortOption> SortOptionChangeAsObservable()
    {
        // Callers get a read-only view and cannot push values into the stream themselves.
        return sortOptionChangeStream.AsObservable();
    }

}
