/*
 * Tests drive ValidateAccountApplet through the host-side calls of ChildVisualApplet, on the data
 * in accounts.xml. A test calls InitView with an identity key, a capacity, a key and a search
 * type, then checks the last command the applet queued on its page: a close with an account key, a
 * modal window, or a message box. When a window opens, OpenPage reads the view's controls and runs
 * InitialLoad, and the rows given to grid grdAccount are checked. After that, posting a row,
 * raising a control's event or answering a message box drives the applet's handlers.
 */
using System.Data;
using System.Linq;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Xunit;

namespace Welririx.Billing.Tests
{
	/// <summary>
	/// What the applet does, as the host starts it, on the example's sample data.
	/// </summary>
	public class ValidateAccountAppletTests
	{
		/// <summary>
		/// xUnit builds a new instance of this class for each test, so every test gets a new applet
		/// whose command list starts empty.
		/// </summary>
		private readonly ValidateAccountApplet m_objApplet = new ValidateAccountApplet();

		public ValidateAccountAppletTests()
		{
			// The store is static and shared by all tests, but LoadStore clears it before reading.
			// Rows added by an earlier test, such as account 108, are gone before each test
			// starts.
			ServerApplication.LoadStore("accounts.xml");
			// Start sets the current user and runs SetDefaultValues, and it has to come before
			// InitView.
			Assert.True(m_objApplet.Start(new User("tester")).IsSuccess);
		}

		/// <summary>
		/// Gives null when InitView queued no command at all, which is the outcome expected for
		/// identity 5 as Owner of address 10.
		/// </summary>
		private string Validate(int p_iIdentityKey, string p_sCapacity, int p_iKey, int p_iType)
		{
			Assert.True(m_objApplet.InitView(p_iIdentityKey, p_sCapacity, p_iKey, p_iType).IsSuccess);
			return m_objApplet.Page.Commands.LastOrDefault()?.ToString();
		}

		/// <summary>
		/// Call this only after a Validate that opened a window. OpenPage reads the URL of the last
		/// CmdOpenModalWindow, and Last throws when there is none.
		/// </summary>
		private DataTable OpenPage()
		{
			Assert.True(m_objApplet.OpenPage().IsSuccess);
			return ((Grid)m_objApplet.Page.Controls["grdAccount"]).Data;
		}

		private static int[] Keys(DataTable p_dtRows)
		{
			return p_dtRows.Rows.Cast<DataRow>().Select(r => (int)r["gcAccountKey"]).ToArray();
		}

		[Fact]
		public void AddressOwnerWithOneActiveAccountClosesWithIt()
		{
			Assert.Equal("Applet closed (OK) with 100", Validate(1, "Owner", 10, 1));
		}

		[Fact]
		public void AddressOwnerWithTwoAccountsPicksFromTheAccountsThatHaveAContact()
		{
			// The grid lists only 101 and 102 for address 11, and the second row shows contact,
			// address and send-bill-to text joined from the store.
			Assert.Equal("Window \"Address Account Search\" 700x150", Validate(2, "Owner", 11, 1));
			DataTable dtRows = OpenPage();
			Assert.Equal(new[] { 101, 102 }, Keys(dtRows));
			Assert.Equal("Bob Ray", dtRows.Rows[1]["gcResponsibleParty"]);
			Assert.Equal("40 Elm St, Springfield", dtRows.Rows[1]["gcAddress"]);
			Assert.Equal("9 Oak Rd, Apt 4, Shelbyville, IL, 62565", dtRows.Rows[1]["gcSendBillTo"]);
		}

		[Theory]
		[InlineData(3, "Owner", 12, "Window \"Address Account Search\" 700x150")]
		[InlineData(4, "Builder", 10, "Applet closed (OK) with 105")]
		[InlineData(5, "General", 10, "Applet closed (OK) with 100")]
		[InlineData(5, "Owner", 10, null)]
		public void AddressSearchFollowsOwnershipAndCapacity(int p_iIdentityKey, string p_sCapacity, int p_iAddressKey, string p_sOutcome)
		{
			Assert.Equal(p_sOutcome, Validate(p_iIdentityKey, p_sCapacity, p_iAddressKey, 1));
		}

		[Fact]
		public void IdentityWithOneAccountClosesWithIt()
		{
			Assert.Equal("Applet closed (OK) with 105", Validate(4, "Owner", 0, 2));
		}

		[Fact]
		public void IdentityWithAccountsListsThemAndDisablesCreate()
		{
			// Search type 2 looks up by identity, so the key here is the not-set value, and 0 is
			// passed at 1074.
			Assert.Equal("Window \"Identity Account Search\" 700x150", Validate(6, "Owner", NullDefault.IntDefault, 2));
			DataTable dtRows = OpenPage();
			Assert.Equal(new[] { 106, 107 }, Keys(dtRows));
			Assert.Equal("Gil Hart", dtRows.Rows[0]["gcCustomer"]);
			// After OpenPage, the last command is the disabling of btnCreate, so InitialLoad
			// queues it after the window command.
			Assert.Equal("Button btnCreate disabled", m_objApplet.Page.Commands.Last().ToString());
		}

		[Fact]
		public void ParcelListsItsAccountsWithTheFirstContact()
		{
			Assert.Equal("Window \"Parcel Account Search\" 600x186", Validate(1, "Owner", 20, 3));
			DataTable dtRows = OpenPage();
			Assert.Equal(new[] { 100, 106 }, Keys(dtRows));
			// The first five grid columns, in order, are key, number, first name, last name and
			// parcel ID.
			Assert.Equal(new object[] { 100, "A-100", "Ann", "Lee", "P-20" }, dtRows.Rows[0].ItemArray.Take(5));
			Assert.Equal("PO Box 5, Springfield, IL, 62701", dtRows.Rows[0]["gcSendBillTo"]);
		}

		[Fact]
		public void PropertyOpensAnEmptyGrid()
		{
			Assert.Equal("Window \"Property Account Search\" 400x150", Validate(1, "Owner", 20, 4));
			Assert.Equal(0, OpenPage().Rows.Count);
			Assert.Empty(((Grid)m_objApplet.Page.Controls["grdAccount"]).Columns);
		}

		[Fact]
		public void EmptyCapacityOnlyWarns()
		{
			// InitView still succeeds, and Assert.Single requires that the warning is the only
			// command queued.
			Validate(1, "", 10, 1);
			CmdShowMessageBox cmdBox = (CmdShowMessageBox)Assert.Single(m_objApplet.Page.Commands);
			Assert.Equal(CmdShowMessageBox.MessageBoxType.Warning, cmdBox.Type);
			Assert.StartsWith("Choose the capacity", cmdBox.Text);
		}

		[Fact]
		public void SelectingARowClosesWithItsKeyAndClearsTheState()
		{
			Validate(2, "Owner", 11, 1);
			OpenPage();
			// Row 2 counts from 1, so it is data row index 1, which holds key 102 as listed at
			// 1055.
			m_objApplet.PostSelectedRow("grdAccount", 2);
			Assert.True(m_objApplet.RaiseEvent("grdAccount").IsSuccess);
			Assert.Equal("Window closed (OK) with 102", m_objApplet.Page.Commands.Last().ToString());
			// Close runs CleanUpStateSettings after it queues CmdClose, and that clears every
			// state value the applet saved.
			Assert.All(new[] { "IdentityKey", "Capacity", "Key", "Address", "Mode" }, s => Assert.Null(m_objApplet.GetStateValue(s)));
		}

		[Fact]
		public void CreatedAccountIsStoredActiveAndFoundAgain()
		{
			Validate(3, "Owner", 12, 1);
			OpenPage();
			Assert.True(m_objApplet.RaiseEvent("btnCreate").IsSuccess);
			// CreateCDRAccount takes the largest AccountKey plus one. Key 108 follows from 100 to
			// 107 being the file's keys, which matches the 8 rows checked at 1147.
			Assert.Equal("Window closed (OK) with 108", m_objApplet.Page.Commands.Last().ToString());
			DataRow drAccount = ServerApplication.SelectRows("Account", "AccountKey", 108).Single();
			Assert.Equal(new object[] { "Active", "Cara Diaz", "OWNER", 12 }, new[] { drAccount["Status"], drAccount["Customer"], drAccount["Occupant"], drAccount["AddressKey"] });

			// A second applet over the same store now finds 108 as the one active account at
			// address 12, so it closes with 108 at once instead of opening a window.
			ValidateAccountApplet objAgain = new ValidateAccountApplet();
			objAgain.Start(new User("tester"));
			objAgain.InitView(3, "Owner", 12, 1);
			Assert.Equal("Applet closed (OK) with 108", objAgain.Page.Commands.Last().ToString());
		}

		[Fact]
		public void CreatingForAPersonNotInTheDataFails()
		{
			Validate(99, "Owner", 0, 2);
			OpenPage();
			Assert.False(m_objApplet.RaiseEvent("btnCreate").IsSuccess);
			// The count stays at the file's 8 rows, so the failed create must not add an Account
			// row.
			Assert.Equal(8, ServerApplication.Store.Tables["Account"].Rows.Count);
		}

		[Fact]
		public void CancelAsksAndClosesOnYesOnly()
		{
			Validate(2, "Owner", 11, 1);
			OpenPage();
			m_objApplet.RaiseEvent("btnCancel");
			Assert.Equal("Message box YesNo (default No): Do you want to cancel the account validation?", m_objApplet.Page.Commands.Last().ToString());
			m_objApplet.AnswerMessageBox("No");
			// After answering No, the last command is still the message box, so no close was
			// queued.
			Assert.IsType<CmdShowMessageBox>(m_objApplet.Page.Commands.Last());
			m_objApplet.AnswerMessageBox("Yes");
			Assert.Equal("Window closed (OK) with 1", m_objApplet.Page.Commands.Last().ToString());
		}
	}
}
