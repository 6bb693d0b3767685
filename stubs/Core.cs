// Stand-in for the Welririx platform (Welririx.Core): the results, defaults, conversions,
// components, local strings and the data store that the applet calls. Not the maker's code.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Resources;

namespace Welririx.Core
{
	/// <summary>
	/// Severity of one part of a result.
	/// </summary>
	public enum ResultSeverity
	{
		Information,
		Warning,
		Error,
	}

	/// <summary>
	/// Outcome of a call: parts joined with +.
	/// </summary>
	public class Result
	{
		private const long m_NODATAFOUND = -1;
		private readonly List<(long Code, ResultSeverity Severity, string Message)> m_lstParts = new List<(long, ResultSeverity, string)>();

		private Result()
		{
		}

		public Result(object p_objSource, long p_lCode, ResultSeverity p_enSeverity, string p_sMessage)
		{
			m_lstParts.Add((p_lCode, p_enSeverity, p_sMessage));
		}

		public static Result Success
		{
			get { return new Result(); }
		}

		/// <summary>
		/// A result that says no data was found; it stays a success.
		/// </summary>
		public static Result NoDataFound(object p_objSource)
		{
			return new Result(p_objSource, m_NODATAFOUND, ResultSeverity.Information, "No data found.");
		}

		public bool IsSuccess
		{
			get { return !m_lstParts.Any(p => p.Severity == ResultSeverity.Error); }
		}

		public bool IsNoDataFound
		{
			get { return m_lstParts.Any(p => p.Code == m_NODATAFOUND); }
		}

		public IEnumerable<string> ErrorMessages
		{
			get { return m_lstParts.Where(p => p.Severity == ResultSeverity.Error).Select(p => p.Message); }
		}

		public static Result operator +(Result p_resLeft, Result p_resRight)
		{
			Result resReturn = new Result();
			resReturn.m_lstParts.AddRange(p_resLeft.m_lstParts);
			resReturn.m_lstParts.AddRange(p_resRight.m_lstParts);
			return resReturn;
		}
	}

	/// <summary>
	/// Values that stand for "not set".
	/// </summary>
	public static class NullDefault
	{
		public const string StringDefault = "";
		public const int IntDefault = int.MinValue;
		public const bool BoolDefault = false;
	}

	public static class Converter
	{
		public static int CastToInt(object p_objValue)
		{
			return p_objValue == null || p_objValue == DBNull.Value ? NullDefault.IntDefault : Convert.ToInt32(p_objValue);
		}

		public static string CastToString(object p_objValue)
		{
			return p_objValue == DBNull.Value ? NullDefault.StringDefault : p_objValue?.ToString();
		}
	}

	/// <summary>
	/// Local strings of a class, read from its embedded resx.
	/// </summary>
	public class LocalStrings
	{
		public Result LoadLocalString(ref string p_sText, object p_objSource, string p_sID)
		{
			Type typSource = p_objSource.GetType();
			string sText = new ResourceManager(typSource.FullName, typSource.Assembly).GetString(p_sID);
			if (sText == null)
			{
				return new Result(this, 1, ResultSeverity.Error, "Local string " + p_sID + " is missing for " + typSource.FullName + ".");
			}
			p_sText = sText;
			return Result.Success;
		}
	}

	/// <summary>
	/// The server: components by moniker, local strings, the date and the data store.
	/// </summary>
	public static class ServerApplication
	{
		private static readonly string[] m_TABLES =
		{
			"ContactIdentity IdentityKey FirstName LastName",
			"Address AddressKey StreetNumber StreetName City",
			"AddressContactLink AddressKey IdentityKey IsOwner",
			"AddressParcelLink AddressKey ParcelKey",
			"Parcel ParcelKey ParcelID",
			"ParcelContactLink ParcelKey IdentityKey IsPrimaryOwner",
			"Account AccountKey Number Status Customer Occupant IdentityKey AddressKey ParcelKey OpenDate CloseDate MoveInDate MoveOutDate",
			"AccountContact AccountKey IdentityKey",
			"SendBillTo AccountKey AddressLine1 AddressLine2 City State PostalCode",
		};

		public static LocalStrings Strings { get; } = new LocalStrings();

		/// <summary>
		/// The data store: a column named ...Key is an int, ...Date a date, Is... a bool, any other a string.
		/// </summary>
		public static DataSet Store { get; } = NewStore();

		private static DataSet NewStore()
		{
			DataSet dsStore = new DataSet("Welririx");
			foreach (string sTable in m_TABLES)
			{
				string[] arrNames = sTable.Split(' ');
				DataTable dtTable = dsStore.Tables.Add(arrNames[0]);
				foreach (string sColumn in arrNames.Skip(1))
				{
					dtTable.Columns.Add(sColumn, sColumn.EndsWith("Key") ? typeof(int) : sColumn.EndsWith("Date") ? typeof(DateTime) : sColumn.StartsWith("Is") ? typeof(bool) : typeof(string));
				}
			}
			return dsStore;
		}

		/// <summary>
		/// Empties the store, then reads the data file into it.
		/// </summary>
		public static void LoadStore(string p_sPath)
		{
			Store.Clear();
			Store.ReadXml(p_sPath, XmlReadMode.IgnoreSchema);
		}

		/// <summary>
		/// The rows of a table whose column holds the key.
		/// </summary>
		public static DataRow[] SelectRows(string p_sTable, string p_sColumn, int p_iKey)
		{
			return Store.Tables[p_sTable].Select(p_sColumn + " = " + p_iKey);
		}

		/// <summary>
		/// Creates the component that the moniker names.
		/// </summary>
		public static object NewComponent(string p_sMoniker, object p_objUser)
		{
			Type typComponent = typeof(ServerApplication).Assembly.GetType(p_sMoniker);
			return typComponent == null ? null : Activator.CreateInstance(typComponent);
		}

		public static DateTime GetDateNow()
		{
			return DateTime.Now;
		}
	}
}

namespace Welririx.Core.Business
{
	/// <summary>
	/// The components an applet keeps, by ID.
	/// </summary>
	public class ComponentList
	{
		private readonly Dictionary<string, object> m_dicComponents = new Dictionary<string, object>();

		public void Add(object p_objComponent, string p_sID)
		{
			m_dicComponents[p_sID] = p_objComponent;
		}

		public object GetByID(string p_sID)
		{
			object objComponent;
			m_dicComponents.TryGetValue(p_sID, out objComponent);
			return objComponent;
		}
	}
}
