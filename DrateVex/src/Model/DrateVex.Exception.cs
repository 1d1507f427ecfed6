/*
 * Defines the exceptions the model throws for picking, transfer, carton and submit errors. Each
 * carries a fixed user-facing message, except NeedMoreDataException, which builds its message from
 * the field names a caller adds to NeededFields.
 */
using System;
using System.Collections.Generic;

namespace DrateVex.Model
{
	class OverPickedException : Exception
	{
		internal OverPickedException()
			: base("You are trying to pick more items than required. This scan is ignored.")
		{ }
	}

	class CancelException : Exception
	{
		internal CancelException()
			: base("Operation canceled.")
		{ }
	}

	class NoItemsToTransferException : Exception
	{
		internal NoItemsToTransferException()
			: base("Please enter one or more items to transfer!")
		{ }
	}

	class LocationEmptyForTransferException : Exception
	{
		internal LocationEmptyForTransferException()
			: base("The selected location is empty.\nNo items for transfer.")
		{ }
	}

	class NothingToSubmitException : Exception
	{
		internal NothingToSubmitException()
			: base("Nothing to submit!")
		{ }
	}

	class MissingCartonException : Exception
	{
		internal MissingCartonException()
			: base("Please enter a carton number first!")
		{ }
	}

	class NoEnoughInventoryForThePickException : Exception
	{
		/// <summary>
		/// The flag chooses the message: a serialized item reports an invalid serial number rather
		/// than a stock shortage.
		/// </summary>
		internal NoEnoughInventoryForThePickException(bool serialized)
			: base(serialized ? "Invalid serial number entered!" : "No enough inventory to complete this transaction!")
		{ }
	}
	class SerialNumberAlreadyPickedException : Exception
	{
		internal SerialNumberAlreadyPickedException()
			: base("The serial number has already been entered!")
		{ }
	}
	class NeedMoreDataException : Exception
	{
		public List<string> NeededFields { get; set; }

		internal NeedMoreDataException()
		{
			NeededFields = new List<string>();
		}

		/// <summary>
		/// Message is read through ToString, so the field list is formatted when the message is
		/// read; fields added after construction still appear.
		/// </summary>
		public override string Message
		{
			get { return ToString(); }
		}

		public override string ToString()
		{
			// Joins the fields with " and the ": ["batch", "expiry date"] gives "Please enter
			// batch and the expiry date.", and an empty list gives "Please enter .".
			return String.Format("Please enter {0}.", string.Join(" and the ", NeededFields.ToArray()));
		}
	}

}
