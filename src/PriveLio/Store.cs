using UnityEngine;

using System;


namespace PriveLio
{
	public enum ItemType {
		Cash2Item = 0,
		Action2Item,
	}
	
	public enum PriceType {
		Cash = 0,
		Action,
	}
}

namespace PriveLio.Store
{
#if UNITY_ANDROID
	public interface IBillingMethod : IDisposable {
		void	Initialize(System.Action<string> callback);
		void	Dispose();
		void	Purchase(string productIdentifier, bool consumable, System.Action<string> callback);
		void	RestoreAllTransactions(System.Action<string[]> callback);
		void	OpenStore(string storeParam=null, bool reviewPage = false);
		void	SearchStore(string keyword);
	}
#endif
}
