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
	/// ストア課金の窓口。ショップの商品を登録して初期化し、初期化と購入の状態を流す。
	/// 購入はサーバーが受け取るまで保留(Pending)にし、OnCompletePurchaseで確定する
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

		readonly Subject<IAPStateType> changePurchaseState = new Subject<IAPStateType>();
		IStoreController controller;
		PurchaseEventArgs purchaseEvent;

		public IObservable<IAPStateType> ChangePurchaseStateObservable
		{
			get { return changePurchaseState; }
		}

		public bool IsInitialized
		{
			get { return controller != null; }
		}

		protected override void OnAwake()
		{
			KeepDestory();
		}

		/// <summary>
		/// ショップマスターの商品でストアを初期化する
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

		public List<Product> GetProducts()
		{
			return controller == null ? new List<Product>() : controller.products.all.ToList();
		}

		public void OnPurchaseClicked(string productId)
		{
			controller.InitiatePurchase(productId);
		}

		/// <summary>
		/// 保留中の購入。無ければnull
		/// </summary>
		public PurchaseEventArgs GetPurchaseEvent()
		{
			return purchaseEvent;
		}

		/// <summary>
		/// サーバーが受け取った購入を確定する
		/// </summary>
		public void OnCompletePurchase(string productId)
		{
			controller.ConfirmPendingPurchase(controller.products.WithID(productId));
			purchaseEvent = null;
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

		public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
		{
			purchaseEvent = e;
			changePurchaseState.OnNext(IAPStateType.PurchasePending);
			return PurchaseProcessingResult.Pending;
		}

		public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
		{
			purchaseEvent = null;
			changePurchaseState.OnNext(IAPStateType.PurchaseFailed);
		}
	}
}
