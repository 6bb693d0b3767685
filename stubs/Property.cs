// Stand-in for the Welririx platform (Welririx.Property, Welririx.Resources, Welririx.CDR.Building):
// addresses, parcels, contact identities and applicant types over the data store. Not the maker's code.
using System.Collections.Generic;
using System.Data;
using Welririx.Billing;
using Welririx.Core;
using Welririx.Resources;

namespace Welririx.Property
{
	public interface IAddressContactLink
	{
		bool IsOwner { get; }
		IContact Contact { get; }
	}

	public interface IParcelContactLink
	{
		bool IsPrimaryOwner { get; }
		IContact ContactKey { get; }
	}

	/// <summary>
	/// A contact's link to an address or a parcel.
	/// </summary>
	public class ContactLink : IAddressContactLink, IParcelContactLink
	{
		public ContactLink(DataRow p_drLink)
		{
			Contact = new Contact((int)p_drLink["IdentityKey"]);
			IsOwner = p_drLink.Table.Columns.Contains("IsOwner") && true.Equals(p_drLink["IsOwner"]);
			IsPrimaryOwner = p_drLink.Table.Columns.Contains("IsPrimaryOwner") && true.Equals(p_drLink["IsPrimaryOwner"]);
		}

		public bool IsOwner { get; }
		public bool IsPrimaryOwner { get; }
		public IContact Contact { get; }

		public IContact ContactKey
		{
			get { return Contact; }
		}
	}

	/// <summary>
	/// The parcel an address is linked to.
	/// </summary>
	public class AddressParcelLinks
	{
		public int Parcel { get; set; } = NullDefault.IntDefault;
	}

	public interface IAddress
	{
		int AddressKey { get; set; }
		List<IAddressContactLink> AddressContactLinks { get; }
		AddressParcelLinks AddressParcelLinks { get; }
		Result LoadByKey();
		Result AsString(ref string p_sLine);
	}

	public class Address : IAddress
	{
		private DataRow m_drAddress;

		public int AddressKey { get; set; } = NullDefault.IntDefault;
		public List<IAddressContactLink> AddressContactLinks { get; } = new List<IAddressContactLink>();
		public AddressParcelLinks AddressParcelLinks { get; } = new AddressParcelLinks();

		public Result LoadByKey()
		{
			DataRow[] arrRows = ServerApplication.SelectRows("Address", "AddressKey", AddressKey);
			m_drAddress = arrRows.Length == 0 ? null : arrRows[0];
			AddressContactLinks.Clear();
			foreach (DataRow drLink in ServerApplication.SelectRows("AddressContactLink", "AddressKey", AddressKey))
			{
				AddressContactLinks.Add(new ContactLink(drLink));
			}
			DataRow[] arrParcels = ServerApplication.SelectRows("AddressParcelLink", "AddressKey", AddressKey);
			AddressParcelLinks.Parcel = arrParcels.Length == 0 ? NullDefault.IntDefault : (int)arrParcels[0]["ParcelKey"];
			return m_drAddress == null ? Result.NoDataFound(this) : Result.Success;
		}

		/// <summary>
		/// "StreetNumber StreetName, City"
		/// </summary>
		public Result AsString(ref string p_sLine)
		{
			if (m_drAddress != null)
			{
				p_sLine = m_drAddress["StreetNumber"] + " " + m_drAddress["StreetName"] + ", " + m_drAddress["City"];
			}
			return Result.Success;
		}
	}

	public interface IParcel
	{
		int ParcelKey { get; set; }
		string ParcelID { get; }
		List<IParcelContactLink> ParcelContactLinks { get; }
		Result LoadByKey();
	}

	public class Parcel : IParcel
	{
		public int ParcelKey { get; set; } = NullDefault.IntDefault;
		public string ParcelID { get; private set; }
		public List<IParcelContactLink> ParcelContactLinks { get; } = new List<IParcelContactLink>();

		public Result LoadByKey()
		{
			DataRow[] arrRows = ServerApplication.SelectRows("Parcel", "ParcelKey", ParcelKey);
			if (arrRows.Length == 0)
			{
				return Result.NoDataFound(this);
			}
			ParcelID = Converter.CastToString(arrRows[0]["ParcelID"]);
			ParcelContactLinks.Clear();
			foreach (DataRow drLink in ServerApplication.SelectRows("ParcelContactLink", "ParcelKey", ParcelKey))
			{
				ParcelContactLinks.Add(new ContactLink(drLink));
			}
			return Result.Success;
		}
	}
}

namespace Welririx.Resources
{
	public interface IContactIdentity
	{
		int IdentityKey { get; set; }
		string FirstName { get; }
		string LastName { get; }
		Result LoadByKey();
		Result GetFullName(ref string p_sName);
	}

	public class ContactIdentity : IContactIdentity
	{
		public int IdentityKey { get; set; } = NullDefault.IntDefault;
		public string FirstName { get; private set; }
		public string LastName { get; private set; }

		public Result LoadByKey()
		{
			DataRow[] arrRows = ServerApplication.SelectRows("ContactIdentity", "IdentityKey", IdentityKey);
			if (arrRows.Length == 0)
			{
				return Result.NoDataFound(this);
			}
			FirstName = Converter.CastToString(arrRows[0]["FirstName"]);
			LastName = Converter.CastToString(arrRows[0]["LastName"]);
			return Result.Success;
		}

		/// <summary>
		/// "FirstName LastName"
		/// </summary>
		public Result GetFullName(ref string p_sName)
		{
			p_sName = FirstName + " " + LastName;
			return Result.Success;
		}
	}

	/// <summary>
	/// A contact: a person's identity.
	/// </summary>
	public interface IContact
	{
		IContactIdentity Identity { get; }
	}

	public class Contact : IAccountContact
	{
		public Contact(int p_iIdentityKey)
		{
			Identity = new ContactIdentity { IdentityKey = p_iIdentityKey };
		}

		public IContactIdentity Identity { get; }
	}
}

namespace Welririx.CDR.Building
{
	/// <summary>
	/// Capacity in which a person applies.
	/// </summary>
	public enum BuildingApplicantType
	{
		Owner,
		Builder,
		General,
	}
}
