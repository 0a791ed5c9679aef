/*
 * Maps each purchase failure reason the store reports to text for the player; as a Serializable
 * class its strings can be edited wherever it is a serialized field, and the values below are the
 * defaults.
 */
using System;
using UnityEngine.Purchasing;

namespace IAP
{
	/// <summary>
	/// The text shown to the player for each reason a purchase fails.
	/// </summary>
	[Serializable]
	public class IAPFailureStringCollection
	{
		public string PurchasingUnavailable = "Purchasing is unavailable right now, check your connection.";
		public string ExistingPurchasePending = "A purchase is already in progress.";
		public string ProductUnavailable = "This product is not available right now.";
		public string SignatureInvalid = "The purchase could not be verified.";
		public string UserCancelled = "The purchase was cancelled.";
		public string PaymentDeclined = "The payment was declined.";
		public string DuplicateTransaction = "This purchase has already been made.";
		public string Unknown = "Something went wrong, please try again later.";

		/// <summary>
		/// Returns the current value of the matching field, so edited text is used, e.g.
		/// UserCancelled gives whatever the UserCancelled field holds.
		/// </summary>
		public string this[PurchaseFailureReason reason]
		{
			get
			{
				switch (reason)
				{
					case PurchaseFailureReason.PurchasingUnavailable: return PurchasingUnavailable;
					case PurchaseFailureReason.ExistingPurchasePending: return ExistingPurchasePending;
					case PurchaseFailureReason.ProductUnavailable: return ProductUnavailable;
					case PurchaseFailureReason.SignatureInvalid: return SignatureInvalid;
					case PurchaseFailureReason.UserCancelled: return UserCancelled;
					case PurchaseFailureReason.PaymentDeclined: return PaymentDeclined;
					case PurchaseFailureReason.DuplicateTransaction: return DuplicateTransaction;
					// Any other reason, including PurchaseFailureReason.Unknown, gets the Unknown
					// text.
					default: return Unknown;
				}
			}
		}
	}
}
