// Stand-in for the Welririx platform (Welririx.Billing): accounts and send-bill-to records over the data store. Not the maker's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Welririx.Core;
using Welririx.Property;
using Welririx.Resources;

namespace Welririx.Billing
{
	public enum AccountStatus
	{
		Active,
		Inactive,
		Closed,
	}

	public interface IAccountContact : IContact
	{
	}

	public interface IAccount
	{
		int AccountKey { get; set; }
		string Number { get; }
		AccountStatus Status { get; set; }
		string Customer { get; set; }
		string Occupant { get; set; }
		DateTime? OpenDate { get; set; }
		DateTime? CloseDate { get; }
		DateTime? MoveInDate { get; set; }
		DateTime? MoveOutDate { get; }
		IContactIdentity Identity { get; }
		IAddress Address { get; }
		IParcel Parcel { get; }
		List<IAccountContact> Contacts { get; }
		Result LoadByKey();
		Result CreateCDRAccount(int p_iIdentityKey);
	}

	public class Account : IAccount
	{
		public int AccountKey { get; set; } = NullDefault.IntDefault;
		public string Number { get; private set; }
		public AccountStatus Status { get; set; }
		public string Customer { get; set; }
		public string Occupant { get; set; }
		public DateTime? OpenDate { get; set; }
		public DateTime? CloseDate { get; private set; }
		public DateTime? MoveInDate { get; set; }
		public DateTime? MoveOutDate { get; private set; }
		public IContactIdentity Identity { get; private set; } = new ContactIdentity();
		public IAddress Address { get; private set; } = new Address();
		public IParcel Parcel { get; private set; } = new Parcel();
		public List<IAccountContact> Contacts { get; } = new List<IAccountContact>();

		public Result LoadByKey()
		{
			DataRow[] arrRows = ServerApplication.SelectRows("Account", "AccountKey", AccountKey);
			return arrRows.Length == 0 ? Result.NoDataFound(this) : LoadFromRow(arrRows[0]);
		}

		/// <summary>
		/// Reads the account, its identity, parcel and contacts from its row of the store.
		/// </summary>
		internal Result LoadFromRow(DataRow p_drAccount)
		{
			AccountKey = (int)p_drAccount["AccountKey"];
			Number = Converter.CastToString(p_drAccount["Number"]);
			Status = (AccountStatus)Enum.Parse(typeof(AccountStatus), Converter.CastToString(p_drAccount["Status"]));
			Customer = Converter.CastToString(p_drAccount["Customer"]);
			Occupant = Converter.CastToString(p_drAccount["Occupant"]);
			OpenDate = p_drAccount["OpenDate"] as DateTime?;
			CloseDate = p_drAccount["CloseDate"] as DateTime?;
			MoveInDate = p_drAccount["MoveInDate"] as DateTime?;
			MoveOutDate = p_drAccount["MoveOutDate"] as DateTime?;
			Identity = new ContactIdentity { IdentityKey = Converter.CastToInt(p_drAccount["IdentityKey"]) };
			Identity.LoadByKey();
			Address = new Address { AddressKey = Converter.CastToInt(p_drAccount["AddressKey"]) };
			Parcel = new Parcel { ParcelKey = Converter.CastToInt(p_drAccount["ParcelKey"]) };
			Parcel.LoadByKey();
			Contacts.Clear();
			foreach (DataRow drContact in ServerApplication.SelectRows("AccountContact", "AccountKey", AccountKey))
			{
				Contacts.Add(new Contact((int)drContact["IdentityKey"]));
			}
			return Result.Success;
		}

		/// <summary>
		/// Stores the account under a new key, with a contact row for the identity.
		/// </summary>
		public Result CreateCDRAccount(int p_iIdentityKey)
		{
			if (ServerApplication.SelectRows("ContactIdentity", "IdentityKey", p_iIdentityKey).Length == 0)
			{
				return new Result(this, 1, ResultSeverity.Error, "Identity " + p_iIdentityKey + " is not in the contacts.");
			}
			DataTable dtAccounts = ServerApplication.Store.Tables["Account"];
			AccountKey = Math.Max(0, Converter.CastToInt(dtAccounts.Compute("MAX(AccountKey)", null))) + 1;
			Number = "A-" + AccountKey;
			dtAccounts.Rows.Add(AccountKey, Number, Status.ToString(), Customer, Occupant, KeyValue(Identity.IdentityKey), KeyValue(Address.AddressKey), KeyValue(Parcel.ParcelKey), OpenDate, CloseDate, MoveInDate, MoveOutDate);
			ServerApplication.Store.Tables["AccountContact"].Rows.Add(AccountKey, p_iIdentityKey);
			return Result.Success;
		}

		private static object KeyValue(int p_iKey)
		{
			return p_iKey == NullDefault.IntDefault ? (object)null : p_iKey;
		}
	}

	/// <summary>
	/// A list of components with Count, an indexer and foreach.
	/// </summary>
	public abstract class ComponentCollection<T> : IEnumerable
	{
		protected readonly List<T> m_lstItems = new List<T>();

		public int Count
		{
			get { return m_lstItems.Count; }
		}

		public object this[int p_iIndex]
		{
			get { return m_lstItems[p_iIndex]; }
		}

		public IEnumerator GetEnumerator()
		{
			return m_lstItems.GetEnumerator();
		}
	}

	public interface IAccountCollection : IEnumerable
	{
		int Count { get; }
		object this[int p_iIndex] { get; }
		Result LoadActiveAccountsByKey(string p_sType, int p_iKey);
		Result LoadActiveAccountsByKey(int p_iIdentityKey, string p_sCapacity, int p_iKey, int p_iSearchType, ref ArrayList p_arrKeys);
		Result Add(IAccount p_objAccount);
	}

	public class AccountCollection : ComponentCollection<IAccount>, IAccountCollection
	{
		/// <summary>
		/// Loads the Active accounts whose Address, Identity or Parcel key (p_sType) is the key.
		/// </summary>
		public Result LoadActiveAccountsByKey(string p_sType, int p_iKey)
		{
			m_lstItems.Clear();
			foreach (DataRow drAccount in ServerApplication.SelectRows("Account", p_sType + "Key", p_iKey))
			{
				if (Converter.CastToString(drAccount["Status"]) == AccountStatus.Active.ToString())
				{
					Account objAccount = new Account();
					objAccount.LoadFromRow(drAccount);
					m_lstItems.Add(objAccount);
				}
			}
			return Result.Success;
		}

		/// <summary>
		/// Loads the Active accounts at the address (search type 1) or of the identity (2), and gives their keys.
		/// </summary>
		public Result LoadActiveAccountsByKey(int p_iIdentityKey, string p_sCapacity, int p_iKey, int p_iSearchType, ref ArrayList p_arrKeys)
		{
			Result resReturn = p_iSearchType == 1 ? LoadActiveAccountsByKey("Address", p_iKey) : LoadActiveAccountsByKey("Identity", p_iIdentityKey);
			foreach (IAccount objAccount in m_lstItems)
			{
				p_arrKeys.Add(objAccount.AccountKey);
			}
			return resReturn;
		}

		/// <summary>
		/// Adds the account unless the collection holds its key already.
		/// </summary>
		public Result Add(IAccount p_objAccount)
		{
			if (!m_lstItems.Any(a => a.AccountKey == p_objAccount.AccountKey))
			{
				m_lstItems.Add(p_objAccount);
			}
			return Result.Success;
		}
	}

	public interface ISendBillTo
	{
		string AddressLine1 { get; }
		string AddressLine2 { get; }
		string City { get; }
		string State { get; }
		string PostalCode { get; }
	}

	public class SendBillTo : ISendBillTo
	{
		public string AddressLine1 { get; set; }
		public string AddressLine2 { get; set; }
		public string City { get; set; }
		public string State { get; set; }
		public string PostalCode { get; set; }
	}

	public interface ISendBillToCollection : IEnumerable
	{
		int Count { get; }
		object this[int p_iIndex] { get; }
		Result GetSendBillToForAccount(int p_iAccountKey);
	}

	public class SendBillToCollection : ComponentCollection<ISendBillTo>, ISendBillToCollection
	{
		public Result GetSendBillToForAccount(int p_iAccountKey)
		{
			m_lstItems.Clear();
			foreach (DataRow drSendBillTo in ServerApplication.SelectRows("SendBillTo", "AccountKey", p_iAccountKey))
			{
				m_lstItems.Add(new SendBillTo
				{
					AddressLine1 = Converter.CastToString(drSendBillTo["AddressLine1"]),
					AddressLine2 = Converter.CastToString(drSendBillTo["AddressLine2"]),
					City = Converter.CastToString(drSendBillTo["City"]),
					State = Converter.CastToString(drSendBillTo["State"]),
					PostalCode = Converter.CastToString(drSendBillTo["PostalCode"]),
				});
			}
			return Result.Success;
		}
	}
}
