/*
 * Bridges Unity IAP to the game. Initialize registers every shop row's purchaseId as a consumable
 * and hands this object to UnityPurchasing as the listener. The store callbacks then keep the
 * controller and the latest purchase, and push a state onto one subject. Purchases are always left
 * pending: callers read GetPurchaseEvent after PurchasePending and call OnCompletePurchase once
 * the item is granted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Revolve.Models;
using Revolve.Utility.MonoBehaviour;
using UniRx;
using UnityEngine.Purchasing;

namespace Revolve.Utility.IAP
{
	/// <summary>
	/// ストア課金。ショップの商品でストアを初期化し、ストアから届いた購入を終えるまで保留にして知らせる
	/// </summary>
	public class IAPManager : SingletonMonoBehaviour<IAPManager>, IStoreListener
	{
		public enum IAPStateType
		{
			Initialized,
			InitializeFailed,
			PurchasePending,
			PurchaseFailed,
		}

		/// <summary>
		/// All four store callbacks report through this one subject, and it is the only channel for
		/// results.
		/// </summary>
		private readonly Subject<IAPStateType> changePurchaseState = new Subject<IAPStateType>();
		private IStoreController controller;
		/// <summary>
		/// Each ProcessPurchase overwrites this, so only the most recent purchase is kept.
		/// </summary>
		private PurchaseEventArgs purchaseEvent;

		/// <summary>
		/// 状態が変わるたびに流す (購読前の状態は流さない)
		/// </summary>
		public IObservable<IAPStateType> ChangePurchaseStateObservable
		{
			get { return changePurchaseState; }
		}

		public bool IsInitialized
		{
			// controller is set only in OnInitialized, so this turns true once the store reports
			// success.
			get { return controller != null; }
		}

		protected override void OnAwake()
		{
			// ストアとのつながりはシーンを跨いで持つ
			KeepDestory();
		}

		/// <summary>
		/// ショップの全商品でストアを初期化する
		/// </summary>
		public void Initialize()
		{
			var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
			foreach (var shop in ShopModel.GetAll())
			{
				builder.AddProduct(shop.ModelData.purchaseId, ProductType.Consumable);
			}
			UnityPurchasing.Initialize(this, builder);
		}

		/// <summary>
		/// ストアの商品 (初期化前は空)
		/// </summary>
		public List<Product> GetProducts()
		{
			return controller == null ? new List<Product>() : controller.products.all.ToList();
		}

		/// <summary>
		/// 購入を始める。結果は PurchasePending か PurchaseFailed で流れる
		/// </summary>
		public void OnPurchaseClicked(string productId)
		{
			// Needs the store initialized first, because controller stays null until
			// OnInitialized.
			controller.InitiatePurchase(productId);
		}

		/// <summary>
		/// 最後に届いた購入
		/// </summary>
		public PurchaseEventArgs GetPurchaseEvent()
		{
			return purchaseEvent;
		}

		/// <summary>
		/// サーバーで付与を終えた購入をストアで完了にする
		/// </summary>
		public void OnCompletePurchase(string productId)
		{
			// Looks the product up by ID on the controller, so it has the same initialization
			// precondition as purchasing.
			controller.ConfirmPendingPurchase(controller.products.WithID(productId));
		}

		public void OnInitialized(IStoreController storeController, IExtensionProvider extensions)
		{
			controller = storeController;
			changePurchaseState.OnNext(IAPStateType.Initialized);
		}

		public void OnInitializeFailed(InitializationFailureReason error)
		{
			changePurchaseState.OnNext(IAPStateType.InitializeFailed);
		}

		/// <summary>
		/// 付与はサーバーが行うので、OnCompletePurchase まで保留にする
		/// </summary>
		public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
		{
			purchaseEvent = e;
			changePurchaseState.OnNext(IAPStateType.PurchasePending);
			// Returning Pending keeps the transaction open in the store until
			// ConfirmPendingPurchase is called for it.
			return PurchaseProcessingResult.Pending;
		}

		public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
		{
			changePurchaseState.OnNext(IAPStateType.PurchaseFailed);
		}
	}
}
