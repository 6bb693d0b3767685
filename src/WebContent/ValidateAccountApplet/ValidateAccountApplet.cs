/*
 * Finds or creates a billing account for a person and a location key. It either closes right away
 * with an account key when exactly one active account matches, or opens a modal grid page listing
 * the candidates. InitView is the entry point: it checks the capacity, picks an address, identity,
 * parcel or property path from the search type and ownership, and saves the identity key,
 * capacity, key, type name and a mode string in state. When the modal page loads, InitialLoad runs
 * LoadAccounts and then LoadGridData, which builds grid columns for the saved mode and fills them
 * from GetAccounts. GetAccounts reads the same state values. Selecting a row, creating an account
 * or confirming cancel then closes the modal view with a key.
 */
using System;
using System.Data;
using Welririx.CDR.Building;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Property;
using Welririx.Resources;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.Billing
{
    /// <summary>
    /// App comp for ValidateAccounts Applet
    /// </summary>
    public class ValidateAccountApplet : Welririx.UI.Web.ChildVisualApplet
    {
	    /// <summary>
	    /// Every OpenModalWindow call in this class opens this page, built from the base PagePath,
	    /// so each search mode shares one page and tells it apart only by the saved mode state
	    /// value.
	    /// </summary>
	    protected override string PageUrl
	    {
		    get	{ return base.PagePath + "/ValidateAccountsApplet.aspx";}
	    }
	    /// <summary>
	    /// Moniker that SetDefaultValues passes to NewComponent to create the account collection
	    /// this applet keeps in CompList.
	    /// </summary>
	    private const string m_ACCOUNTSMoniker = "Welririx.Billing.AccountCollection";
	    /// <summary>
	    /// ID under which SetDefaultValues registers the account collection; AddressBasedAccount
	    /// and GetAccounts fetch that same instance with CompList.GetByID, so accounts added by one
	    /// are seen by the other.
	    /// </summary>
	    private const string m_ACCOUNTCOLLECTION = "AccountCollection";
	    private const string m_ACCOUNTContainer = "uccAccount";
	    private const string m_Validate_ACCOUNTPage = "ValidateAccountsApplet.aspx";
	    
	    
	    /// <summary>
	    /// State keys for what InitView saves and GetAccounts, LoadGridData and CreateAccount read
	    /// back; CleanUpStateSettings clears all five.
	    /// </summary>
	    private const string m_SVIdentityKey = "IdentityKey";
	    private const string m_SVCapacity = "Capacity";
	    /// <summary>
	    /// This value "Address" is used as a state key and also as literal text:
	    /// AddressBasedAccount appends "BUILDER" or "OWNER" to it to form the mode, mode checks
	    /// compare against it, and LoadGridData uses it as the address column header, so changing
	    /// it changes all of these.
	    /// </summary>
	    private const string m_SVAccountType = "Address";
	    private const string m_SVTypeKey = "Key";
	    private const string m_SVMode = "Mode";

	    /// <summary>
	    /// Modal window size for identity and address searches; the parcel search uses 600 by 186,
	    /// and the property search uses 400 wide with this height.
	    /// </summary>
	    private const int m_WIDTH = 700;
	    private const int m_HEIGHT = 150;
	    private const string m_TITLE = "Validate Accounts";

	    /// <summary>
	    /// Result codes attached to errors this applet raises.
	    /// </summary>
	    public struct ResultCodesApplet
	    {
		    public const long FAILEDLoad = 1;
		    /// <summary>
		    /// Static field with no initializer, so it holds the C# default 0 when SetDefaultValues
		    /// reports that the account collection could not be created.
		    /// </summary>
		    public static long NULLComponent;
	    }

	    /// <summary>
	    /// Search types accepted by InitView. The member name from ToString is saved as the account
	    /// type state and later passed to LoadActiveAccountsByKey, and the int value (for example
	    /// Identity = 2) is passed to the keyed overload of LoadActiveAccountsByKey.
	    /// </summary>
	    public enum AccountSearchByType
	    {
		    Address = 1,
            Identity = 2,
            Parcel = 3,
            Property = 4,
	    }


	    /// <summary>
	    /// Constructor.
	    /// </summary>
	    public ValidateAccountApplet()
	    {
	    }


	    /// <summary>
	    /// Runs the base defaults first, then creates the shared account collection and registers
	    /// it under AccountCollection; if creation fails it adds an Error result instead of
	    /// throwing, and GetAccounts later reports its own error when the lookup finds no
	    /// collection.
	    /// </summary>
	    protected override Result SetDefaultValues()
	    {
            Result resReturn = Result.Success;
			resReturn += base.SetDefaultValues();	
		
			IAccountCollection objAccount = NewComponent(m_ACCOUNTSMoniker, CurrentUser) as IAccountCollection;
			if(objAccount != null)
			{
				CompList.Add(objAccount, m_ACCOUNTCOLLECTION);
			}
			else
			{
				resReturn += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "Could not Create Accounts Object.");
			}
		
		    return resReturn; 
	    }

	    /// <summary>
	    /// Clears all five keys that InitView saves before the base cleanup, so the next InitView
	    /// does not inherit a stale mode, key or capacity from an earlier search.
	    /// </summary>
	    protected override void CleanUpStateSettings()
	    {
		    ClearStateValue(m_SVIdentityKey);
		    ClearStateValue(m_SVCapacity);
		    ClearStateValue(m_SVTypeKey);
		    ClearStateValue(m_SVAccountType);
		    ClearStateValue(m_SVMode);

		    base.CleanUpStateSettings();
	    }


	    /// <summary>
		/// Retrieves the given values and sets them as instance variables.
		/// </summary>
		/// <param name="p_iIdentityKey">Person's Identity</param>
		/// <param name="p_sCapacity">Capacity of the person (OWNER/BUILDER)</param>
		/// <param name="p_iKey">Account/Address/Parcel/Property key</param>
		/// <param name="p_iAccountType">Account type (Account/Address/Parel/Property)</param>
		public Result InitView(int p_iIdentityKey, string p_sCapacity, int p_iKey, int p_iAccountType)
		{
            Result resReturn = Result.Success;
			// Casts the raw int to AccountSearchByType without a range check, so 3 becomes Parcel.
			// A value outside 1 to 4 matches no branch of the enum overload but still reaches its
			// final state-saving step.
			resReturn += InitView(p_iIdentityKey, p_sCapacity, p_iKey, (AccountSearchByType)p_iAccountType);
	
		
			return resReturn;
        }

		/// <summary>
		/// Retrieves the given values and sets them as instance variables.
		/// </summary>
		/// <param name="p_iIdentityKey">Person's Identity</param>
		/// <param name="p_sCapacity">Capacity of the person (OWNER/BUILDER)</param>
		/// <param name="p_iKey">Account/Address/Parcel/Property key</param>
		/// <param name="p_enAccountType">Account type (Account/Address/Parel/Property)</param>
		public Result InitView(int p_iIdentityKey, string p_sCapacity, int p_iKey, AccountSearchByType p_enAccountType)
		{
            Result resReturn = Result.Success;
			

			// A capacity equal to the null default only shows the localized "NullCapacity"
			// warning: no search path runs, no window opens and no state is saved.
			if (p_sCapacity == NullDefault.StringDefault)
			{	
				string sDesc = NullDefault.StringDefault;
				// The warning box is opened only if the localized string loaded.
				resReturn += ServerApplication.Strings.LoadLocalString(ref sDesc, this, "NullCapacity");
				if (resReturn.IsSuccess)
				{
                    resReturn += OpenMessageBox(sDesc, CmdShowMessageBox.MessageBoxType.Warning, null, CmdShowMessageBox.MessageBoxButton.OK);
				}
			}
			else
			{
				// Address search: loads the address, decides whether the given identity owns it,
				// and picks a path from that and the capacity.
				if (p_enAccountType.Equals(AccountSearchByType.Address))
				{
					IAddress objAddress = ServerApplication.NewComponent("Welririx.Property.Address", CurrentUser.UserInfo) as IAddress;
					objAddress.AddressKey = p_iKey;
					// When the address load fails or finds no data, the ownership check and both
					// account paths are skipped.
					resReturn += objAddress.LoadByKey();

					// Becomes true only when a matching owner link is found below.
					bool bCheckIfPersonIsOwner = NullDefault.BoolDefault;

					if(resReturn.IsSuccess && !resReturn.IsNoDataFound)
					{
						// Address contact links take priority. The parcel's contact links are
						// consulted only when the address has no contact links at all, not when it
						// has links but none match.
						if(objAddress.AddressContactLinks.Count > 0)
						{
							foreach(Welririx.Property.IAddressContactLink objAddressContactLink in objAddress.AddressContactLinks)
							{
								// A match needs both the same identity key and IsOwner; the first
								// match ends the loop.
								if(objAddressContactLink.Contact.Identity.IdentityKey == p_iIdentityKey && objAddressContactLink.IsOwner )
								{
									bCheckIfPersonIsOwner = true;
									break;
								}
							}
						}
						else
						{
							// The parcel to check comes from the address's parcel link.
							Welririx.Property.IParcel objParcel = ServerApplication.NewComponent("Welririx.Property.Parcel", CurrentUser.UserInfo) as Welririx.Property.IParcel;
							objParcel.ParcelKey = objAddress.AddressParcelLinks.Parcel;
							resReturn += objParcel.LoadByKey();
							if(resReturn.IsSuccess && !resReturn.IsNoDataFound)
							{
								if(objParcel.ParcelContactLinks.Count > 0)
								{
									foreach(Welririx.Property.IParcelContactLink objParcelContactLink in objParcel.ParcelContactLinks)
									{
										// On the parcel side the contact must be the primary
										// owner, not just an owner.
										if(objParcelContactLink.ContactKey.Identity.IdentityKey == p_iIdentityKey && objParcelContactLink.IsPrimaryOwner)
										{
											bCheckIfPersonIsOwner = true;
											break;
										}
									}
								}  
							}
						}
                    
						// Decision table: an owner always gets the address accounts. A non-owner
						// with capacity General also gets address accounts, and one with Builder
						// gets identity accounts; any other capacity runs neither path and opens
						// no window. For example, a non-owner with "Builder" goes to
						// IdentityBasedAccount. p_sCapacity must parse as a BuildingApplicantType
						// name or number, or Enum.Parse throws ArgumentException; the parse
						// happens only when the person is not an owner.
						if(bCheckIfPersonIsOwner)
						{
							resReturn += AddressBasedAccount(p_iIdentityKey, p_sCapacity, p_iKey);
						}
						else if((BuildingApplicantType)Enum.Parse(typeof(BuildingApplicantType), p_sCapacity) == BuildingApplicantType.Builder || 
                                (BuildingApplicantType)Enum.Parse(typeof(BuildingApplicantType), p_sCapacity) == BuildingApplicantType.General)                     
						{
							if ((BuildingApplicantType)Enum.Parse(typeof(BuildingApplicantType), p_sCapacity) == BuildingApplicantType.General)
							{
								resReturn += AddressBasedAccount(p_iIdentityKey, p_sCapacity, p_iKey);
							}
							else
							{
								resReturn += IdentityBasedAccount(p_iIdentityKey, p_sCapacity, p_iKey);
							}
						}
					}

				}
				else if (p_enAccountType.Equals(AccountSearchByType.Identity))
				{
					// Identity searches skip the address and ownership checks and go straight to
					// the identity path.
					resReturn += IdentityBasedAccount(p_iIdentityKey, p_sCapacity, p_iKey);
				}
                else if (p_enAccountType.Equals(AccountSearchByType.Parcel))
                {
					if (resReturn.IsSuccess)
					{
						// Saves mode "Parcel" so that the page opened next gets the parcel grid
						// layout and parcel rows from LoadGridData and GetAccounts.
						SaveStateValue(m_SVMode, "Parcel");
						resReturn += OpenModalWindow(PageUrl, 600, 186, "Parcel Account Search");
					}
				}
                else if (p_enAccountType.Equals(AccountSearchByType.Property))
                {
                    // Property search saves its mode and opens the same page 400 pixels wide with
                    // the shared height.
                    SaveStateValue(m_SVMode, "Property");
                    resReturn += OpenModalWindow(PageUrl, 400, m_HEIGHT, "Property Account Search");
                }

				// Saved only on success and only when a key was given, except that identity
				// searches save even without a key. The modal page and CreateAccount read these
				// values back. The mode is saved separately inside each path, so a parcel search
				// with no key still has mode "Parcel" but no type key.
				if (resReturn.IsSuccess && (p_iKey != NullDefault.IntDefault || p_enAccountType.Equals(AccountSearchByType.Identity)))
				{
					SaveStateValue(m_SVIdentityKey, p_iIdentityKey);
					SaveStateValue(m_SVCapacity, p_sCapacity);
					SaveStateValue(m_SVTypeKey, p_iKey);
					SaveStateValue(m_SVAccountType, p_enAccountType.ToString());
				}
			}
			
			
			return resReturn;
		}
	
		//*********************IdentityBasedAccount***********************
		public Result IdentityBasedAccount(int p_iIdentityKey, string p_sCapacity, int p_iKey)
		{
			Result resReturn = Result.Success;
	
			System.Collections.ArrayList arrActiveAccounts = new System.Collections.ArrayList();
	
			// Check the ActiveAccounts by identitykey
			Welririx.Billing.IAccountCollection objAccount = Welririx.Core.ServerApplication.NewComponent("Welririx.Billing.AccountCollection", CurrentUser) as Welririx.Billing.IAccountCollection;
			// Uses a fresh collection, not the shared CompList one, and loads the active accounts
			// for this identity with search type Identity (2).
			resReturn += objAccount.LoadActiveAccountsByKey(p_iIdentityKey, p_sCapacity, p_iKey, (int)AccountSearchByType.Identity, ref arrActiveAccounts);
	
			if (resReturn.IsSuccess)
			{
				// Exactly one active account closes the applet at once with its key. Zero or
				// several switch to mode "Identity" and open the grid, where GetAccounts reloads
				// the accounts by identity key. For example, three accounts give a three-row grid.
				if (objAccount.Count == 1)
				{
					resReturn += CloseApplet(true, ((Welririx.Billing.IAccount)objAccount[0]).AccountKey);
				}
				else
				{
					SaveStateValue(m_SVMode, "Identity");
					resReturn += OpenModalWindow(PageUrl, m_WIDTH, m_HEIGHT, "Identity Account Search");
				}
			}
			
			return resReturn;
		}

		//*********************AddressBasedAccount***********************
		public Result AddressBasedAccount(int p_iIdentityKey, string p_sCapacity, int p_iKey)
		{
			Result resReturn = Result.Success;
			string sCapacity = string.Empty;

			// Builder maps to the suffix "BUILDER"; any other parseable capacity, such as General,
			// maps to "OWNER". The suffix becomes part of the mode ("AddressBUILDER" or
			// "AddressOWNER"), which CreateAccount turns into the Occupant value.
			if ((BuildingApplicantType)Enum.Parse(typeof(BuildingApplicantType), p_sCapacity) == BuildingApplicantType.Builder)
			{
				sCapacity = "BUILDER";
			}
			else
			{
				sCapacity = "OWNER";
			}

			System.Collections.ArrayList arrActiveAccounts = new System.Collections.ArrayList();

			// Uses the collection registered in SetDefaultValues, so the accounts added below stay
			// in CompList for the rest of the applet's life.
			IAccountCollection objAccount = (IAccountCollection)this.CompList.GetByID(m_ACCOUNTCOLLECTION);

			// Passes the caller's original capacity string, not the BUILDER/OWNER suffix, together
			// with search type Address (1); the matching account keys come back through
			// arrActiveAccounts.
			resReturn += objAccount.LoadActiveAccountsByKey(p_iIdentityKey, p_sCapacity, p_iKey, (int)AccountSearchByType.Address, ref arrActiveAccounts);
									
			// Loads each returned key as a full account and adds it to the shared collection only
			// if found. Each item's result is added into resReturn, so a failing load can stop the
			// close-or-open step below.
			for(int i=0; i < arrActiveAccounts.Count; i++)
			{
				IAccount objAccountItem = Welririx.Core.ServerApplication.NewComponent("Welririx.Billing.Account", CurrentUser.UserInfo) as IAccount;
				objAccountItem.AccountKey = Welririx.Core.Converter.CastToInt(arrActiveAccounts[i]);
				Result resResult = Result.Success;
				resResult += objAccountItem.LoadByKey();
				if (resResult.IsSuccess && !resResult.IsNoDataFound)
				{
					resResult += objAccount.Add(objAccountItem);
				}
	
				resReturn += resResult;
			}	//end for loop
	
			if (resReturn.IsSuccess)
			{
				// One account in the collection closes the applet with its key. Otherwise the mode
				// becomes "Address" plus the suffix, for example "AddressOWNER", and the grid
				// opens.
				if (objAccount.Count == 1)
				{
					resReturn += CloseApplet(true, ((Welririx.Billing.IAccount)objAccount[0]).AccountKey);
				}
				else
				{
					SaveStateValue(m_SVMode, m_SVAccountType + sCapacity);
					resReturn += OpenModalWindow(PageUrl, m_WIDTH, m_HEIGHT, "Address Account Search");
				}
			}
	
			return resReturn;
		}


	    //*********************CreateAccount***********************
		private Result CreateAccount(string sCreateMode)
		{
			Result				resReturn			= Result.Success;
			
			// The new account is created first; if the component comes back null, the method
			// returns error code 2432999 and nothing is closed.
			IAccount objAccount = NewComponent("Welririx.Billing.Account", CurrentUser) as IAccount;
			
			if (objAccount != null)
			{
				// The saved mode decides how the account is linked: "Identity" sets the identity
				// key, the address modes set the address key, customer name, move-in date and
				// occupant, and "Parcel" sets the parcel key. If no mode is found, an error is
				// returned and nothing is created.
				string sMode = Converter.CastToString(GetStateValue(m_SVMode));
				if (sMode != null)
				{
					int iIdentityKey		= Converter.CastToInt(GetStateValue(m_SVIdentityKey));
					int iKey				= Converter.CastToInt(GetStateValue(m_SVTypeKey));
					string sCapacity = Converter.CastToString(GetStateValue(m_SVCapacity));
	
					// Every account created here starts Active, with its open date taken from the
					// server date.
					objAccount.Status = AccountStatus.Active; 
					objAccount.OpenDate = Welririx.Core.ServerApplication.GetDateNow();

					if (sMode.Equals("Identity"))
					{
						objAccount.Identity.IdentityKey = iIdentityKey;
					}

						
					else if (sMode.Equals(m_SVAccountType) || sMode.Equals("AddressBUILDER") || sMode.Equals("AddressOWNER"))
					{
						objAccount.Address.AddressKey = iKey;

						// The customer name is filled in only when this identity loads with data
						// and GetFullName succeeds; otherwise Customer stays as created.
						IContactIdentity objContactIdentity = NewComponent("Welririx.Resources.ContactIdentity") as IContactIdentity;
						if (objContactIdentity != null)
						{
							objContactIdentity.IdentityKey = iIdentityKey;
							resReturn += objContactIdentity.LoadByKey();

							if (resReturn.IsSuccess && !resReturn.IsNoDataFound)
							{
								string sFullName = NullDefault.StringDefault;
								resReturn += objContactIdentity.GetFullName(ref sFullName);
								if (resReturn.IsSuccess)
								{
									objAccount.Customer = sFullName;
								}
							} 
						}
						// Move-in uses the local DateTime.Now, while OpenDate above comes from the
						// server date.
						objAccount.MoveInDate = System.DateTime.Now;
	
						if (sMode.Equals("AddressBUILDER"))
						{	
							objAccount.Occupant = "BUILDER";
						}
						if (sMode.Equals("AddressOWNER"))
						{	
							objAccount.Occupant = "OWNER";
						}
					}
					else if (sMode.Equals("Parcel"))
					{
						objAccount.Parcel.ParcelKey = iKey;
					}
					else if (sMode.Equals("Property"))
					{
					}

					// Called for every mode with the identity key from state. On failure a
					// localized "AccountNotCreated" warning is shown, and because the failure
					// stays in resReturn, the close step below is skipped.
					resReturn += objAccount.CreateCDRAccount(iIdentityKey);

					if (!resReturn.IsSuccess)
					{	
						string sDesc = NullDefault.StringDefault;
						resReturn += ServerApplication.Strings.LoadLocalString(ref sDesc, this, "AccountNotCreated");
						if (resReturn.IsSuccess)
						{
						    resReturn += OpenMessageBox(sDesc, CmdShowMessageBox.MessageBoxType.Warning, null, CmdShowMessageBox.MessageBoxButton.OK);
						}
					} 

				}
				else
				{
					resReturn += new Result(this, 1, ResultSeverity.Error, "State value sMode is missing in CreateAccount(string sCreateMode). ");
				}
			}
			else
			{
				resReturn += new Result(this, 2432999, ResultSeverity.Error, "oAccount Component is NULL in CreateAccount(string sCreateMode). ");
			}
										
			// On success, "CREATEWITHPOPUP", the value passed by its only caller
			// OnClickCreateAccount, closes the modal view with the new key; any other value would
			// close the applet instead.
			if(resReturn.IsSuccess)
			{			
				if(sCreateMode == "CREATEWITHPOPUP")
				{
					resReturn += CloseModalView(true, (objAccount.AccountKey));
				}
				else
				{
					resReturn += CloseApplet(true, (objAccount.AccountKey));
				} 
			} 

			return resReturn;
		}
        //*********************************** EVENTS TO BE HANDLED BY THE APPLET ***************************************

	    #region Event Handling

        protected override Result InitialLoad()
	    {
		    Result resReturn = Result.Success;
			
		    // The base load runs first, and the grid is loaded only if it succeeded.
		    resReturn += base.InitialLoad();
		
		    if (resReturn.IsSuccess)
		    {
			    resReturn += LoadAccounts();
		    }

		    return resReturn;
	    }

	  
		/// <summary>
		/// Closes the modal view with the gcAccountKey of the first selected row. With no grid
		/// state or no selection, the key stays at the int default and the view still closes.
		/// </summary>
		public Result OnNavigationSelect()
		{
			Result resReturn = Result.Success;
			int iAccountKey = NullDefault.IntDefault;
			GridState grdAccount = GetControlValueContaining("grdAccount") as GridState;
			if (grdAccount != null)
			{
				if (grdAccount.SelectedRows.Count > 0)
				{
					GridState.GridRow gridrowSelect = grdAccount.SelectedRows[0];
					// gcAccountKey is the hidden key column that LoadGridData adds in every listed
					// mode.
					iAccountKey = Converter.CastToInt(gridrowSelect.Cells["gcAccountKey"].Value);
				}
			}
			CloseModalView(true, iAccountKey);
			return resReturn;
		}


	    /// <summary>
	    /// In identity mode GetAccounts disables btnCreate whenever at least one account is listed,
	    /// so from that grid this handler is reachable only when the list is empty.
	    /// </summary>
	    public Result OnClickCreateAccount()
	    {
		    Result resReturn = Result.Success;
	
            resReturn += CreateAccount("CREATEWITHPOPUP");
	
		    return resReturn;
	    }

	    public Result OnClickCancel()
	    {
		    Result resReturn = Result.Success;

		    // Asks for confirmation through a Yes/No box; the answer arrives in OnConfirmCancel.
		    resReturn += DisplayMessage("Cancel");
		
		    return resReturn;
	    }

	    /// <summary>
	    /// Callback for the cancel box. Only a first response that casts to exactly "Yes" closes
	    /// the modal view, passing 1 as the key argument; "No" or an empty response leaves the
	    /// window open.
	    /// </summary>
	    public Result OnConfirmCancel(params object[] p_objResponse)
	    {
		    Result resReturn = Result.Success;
			
		
		    if(p_objResponse.Length > 0 && (Converter.CastToString(p_objResponse[0])).Equals("Yes"))
		    {					
			    CloseModalView(true, 1);
		    }
		
		    return resReturn;
	    }


	    #endregion

        //****************************** LOCAL FUNCTIONS *****************************************

	    #region Local Helper Functions

	    private Result LoadAccounts()
	    {
		    // Loading the accounts is handed entirely to LoadGridData, which builds the columns
		    // and then fetches the rows.
		    Result resReturn = Result.Success;

		    if (resReturn.IsSuccess)
		    {
			    resReturn += LoadGridData();
		    }
		    else
		    {
			    resReturn += new Result(this, ResultCodesApplet.FAILEDLoad, ResultSeverity.Error, "Unable to fetch accounts in LoadAccounts().");
		    }

		    return resReturn;
	    }

	    /// <summary>
	    /// Builds the DataTable for the current mode from the saved state. Its column names must
	    /// match the GridColumn IDs that LoadGridData adds for the same mode, and its row values
	    /// must follow the same column order. The out table is assigned on every path; when the
	    /// collection is missing it is an empty table with no columns.
	    /// </summary>
	    private Result GetAccounts(out DataTable p_dAccounts)          
	    {
		    Result resReturn = Result.Success;

		    string sAccountType = Converter.CastToString(GetStateValue(m_SVAccountType));

		    int iTypeKey = Converter.CastToInt(GetStateValue(m_SVTypeKey));
		    int iIdentityKey = Converter.CastToInt(GetStateValue(m_SVIdentityKey));
		    string sCapacity = Converter.CastToString(GetStateValue(m_SVCapacity));

		    DataTable dAccounts = new DataTable();
		
		    IAccountCollection objAccount = this.CompList.GetByID(m_ACCOUNTCOLLECTION) as IAccountCollection;
		
		    string sMode = Converter.CastToString(GetStateValue(m_SVMode));

		    if (objAccount != null)
		    {
                // ************ Address Account or Address BUILDER Account or Address OWNER Account ****************************
				if (sMode.Equals(m_SVAccountType) || sMode.Equals("AddressBUILDER") || sMode.Equals("AddressOWNER"))
				{
					dAccounts.Columns.Add(new DataColumn("gcAccountKey", typeof(int)));
					dAccounts.Columns.Add(new DataColumn("gcAccountNumber", typeof(string)));
					dAccounts.Columns.Add(new DataColumn("gcFirstName", typeof(string)));
					dAccounts.Columns.Add(new DataColumn("gcLastName", typeof(string)));
					dAccounts.Columns.Add(new DataColumn("gcResponsibleParty", typeof(string)));
					dAccounts.Columns.Add(new DataColumn("gcAddress", typeof(string)));
					dAccounts.Columns.Add(new DataColumn("gcMoveInDate", typeof(DateTime)));
					dAccounts.Columns.Add(new DataColumn("gcMoveOutDate", typeof(DateTime)));
                    dAccounts.Columns.Add(new DataColumn("gcSendBillTo", typeof(string)));
                    dAccounts.Select();

					// One address component is reused for every row by resetting its key before
					// each load.
					IAddress objAddress = NewComponent("Welririx.Property.Address", CurrentUser) as IAddress;

                    ISendBillToCollection objSendBillTo = ServerApplication.NewComponent("Welririx.Billing.SendBillToCollection", CurrentUser) as ISendBillToCollection;

					// Reloads the collection by the saved type name and type key, for example
					// "Address" with key 42, replacing what AddressBasedAccount put there for this
					// query.
					resReturn += objAccount.LoadActiveAccountsByKey(sAccountType, iTypeKey);

					if (resReturn.IsSuccess)
					{
						foreach (IAccount objAccountItem in objAccount)
						{
							bool bIsOwner = false;
							int iResPartyIdentityKey = NullDefault.IntDefault;
							if (resReturn.IsSuccess)
							{
								// Only the first contact is used. bIsOwner just records that the
								// account has at least one contact, and accounts with no contacts
								// produce no row.
								foreach (Welririx.Billing.IAccountContact objAccountContactItem in objAccountItem.Contacts)
								{
									iResPartyIdentityKey = objAccountContactItem.Identity.IdentityKey;
									bIsOwner = true;
									break;
								}
							}
							if (bIsOwner)
							{
								objAddress.AddressKey = objAccountItem.Address.AddressKey;
								// The address load and AsString results go into resReturn, so a
								// failure here stops rows from being added for this and every
								// later account.
								resReturn += objAddress.LoadByKey();

                                string sAddressLine = NullDefault.StringDefault;
                                resReturn += objAddress.AsString(ref sAddressLine);

								string sFullName = NullDefault.StringDefault;
								// A new identity component is created per row to read the
								// responsible party's first, last and full name.
								IContactIdentity objIdentity = NewComponent("Welririx.Resources.ContactIdentity", CurrentUser) as IContactIdentity;
                                string sFirstName = NullDefault.StringDefault;
                                string sLastName = NullDefault.StringDefault;

                                if (objIdentity != null)
								{
									objIdentity.IdentityKey = iResPartyIdentityKey;
									resReturn += objIdentity.LoadByKey();
									if (resReturn.IsSuccess)
									{
										sLastName = objIdentity.LastName;
										sFirstName = objIdentity.FirstName;
										resReturn += objIdentity.GetFullName(ref sFullName);
									}
								}

								// Get Send Bill-To records
								if (resReturn.IsSuccess)
								{
									// The same SendBillTo collection is reloaded for each account,
									// and only its first entry is turned into text below.
									resReturn += objSendBillTo.GetSendBillToForAccount(objAccountItem.AccountKey);
								}

                                // Send Bill-To data 
								string strSendBillToAddress = NullDefault.StringDefault;
								if (resReturn.IsSuccess && objSendBillTo.Count > 0)
								{
									ISendBillTo objSendBillToItem = objSendBillTo[0] as ISendBillTo;
									
									resReturn += BuildSendBillToAddressString(objSendBillToItem, out strSendBillToAddress);
								}



								if (resReturn.IsSuccess)
								{
									// The values follow the column order above, with the full name
									// filling gcResponsibleParty. The dates are cut to their Date
									// part, and Convert.ToDateTime turns a null object into
									// DateTime.MinValue.
									dAccounts.Rows.Add(
										new object[] { objAccountItem.AccountKey, 
                                                   objAccountItem.Number,
                                                   sFirstName,
                                                   sLastName,							
                                                   sFullName,
                                                   sAddressLine, 
                                                   Convert.ToDateTime(objAccountItem.MoveInDate).Date,
                                                   Convert.ToDateTime(objAccountItem.MoveOutDate).Date,
                                                   strSendBillToAddress});
								}
							}

						}


					}

				}
                // ********************** Identity Account ********************************
                else if (sMode.Equals("Identity"))
                {
                    dAccounts.Columns.Add(new DataColumn("gcAccountKey", typeof(int)));
                    dAccounts.Columns.Add(new DataColumn("gcAccountNumber", typeof(string)));
                    dAccounts.Columns.Add(new DataColumn("gcFirstName", typeof(string)));
                    dAccounts.Columns.Add(new DataColumn("gcLastName", typeof(string)));
                    dAccounts.Columns.Add(new DataColumn("gcCustomer", typeof(string)));
                    dAccounts.Columns.Add(new DataColumn("gcOpenDate", typeof(DateTime)));
                    dAccounts.Columns.Add(new DataColumn("gcCloseDate", typeof(DateTime)));
                    dAccounts.Columns.Add(new DataColumn("gcSendBillTo", typeof(string)));
                    dAccounts.Select();

                    ISendBillToCollection objSendBillTo = ServerApplication.NewComponent("Welririx.Billing.SendBillToCollection", CurrentUser) as ISendBillToCollection;

                    // Identity mode loads by the literal "Identity" and the saved identity key,
                    // not by the type key.
                    resReturn += objAccount.LoadActiveAccountsByKey("Identity", iIdentityKey);
                    if ((resReturn.IsSuccess) && (objAccount.Count > 0))
                    {
                        // Create is disabled whenever at least one account is listed.
                        resReturn += this.Page.AddCommand(new CmdSetInternalButtonDisabled("btnCreate", true));
                    }

                    if (resReturn.IsSuccess)
                    {
                        foreach (IAccount objAccountItem in objAccount)
                        {
                            if (resReturn.IsSuccess)
                            {
                                resReturn += objSendBillTo.GetSendBillToForAccount(objAccountItem.AccountKey);
                            }

                            // Send Bill-To data 
                            string strSendBillToAddress = NullDefault.StringDefault;
                            if (resReturn.IsSuccess && objSendBillTo.Count > 0)
                            {
                                ISendBillTo objSendBillToItem = objSendBillTo[0] as ISendBillTo;

                                resReturn += BuildSendBillToAddressString(objSendBillToItem, out strSendBillToAddress);
                            }


                            // The names and customer come from the account's own identity and
                            // Customer fields. This row is added whatever resReturn holds, unlike
                            // in address mode.
                            dAccounts.Rows.Add(new object[] { objAccountItem.AccountKey, 
												 objAccountItem.Number,
                                                 objAccountItem.Identity.FirstName,					
                                                 objAccountItem.Identity.LastName,					
                                                 objAccountItem.Customer,
                                                 objAccountItem.OpenDate,
                                                 objAccountItem.CloseDate,
                                                 strSendBillToAddress});
                        }
                    }

                } 
                // ********************** Parcel Account ********************************
                else if (sMode.Equals("Parcel"))
                {
                    dAccounts.Columns.Add(new DataColumn("gcAccountKey", typeof(int)));
                    dAccounts.Columns.Add(new DataColumn("gcAccountNumber", typeof(string)));
                    dAccounts.Columns.Add(new DataColumn("gcFirstName", typeof(string)));
                    dAccounts.Columns.Add(new DataColumn("gcLastName", typeof(string)));
                    dAccounts.Columns.Add(new DataColumn("gcParcelID", typeof(string)));
                    dAccounts.Columns.Add(new DataColumn("gcOpenDate", typeof(DateTime)));
                    dAccounts.Columns.Add(new DataColumn("gcCloseDate", typeof(DateTime)));
                    dAccounts.Columns.Add(new DataColumn("gcSendBillTo", typeof(string)));
                    dAccounts.Select();

                    // Parcel mode loads by the saved type name, "Parcel", and the saved parcel
                    // key.
                    resReturn += objAccount.LoadActiveAccountsByKey(sAccountType, iTypeKey);

                    ISendBillToCollection objSendBillTo = ServerApplication.NewComponent("Welririx.Billing.SendBillToCollection", CurrentUser) as ISendBillToCollection;

                    if (resReturn.IsSuccess)
                    {
                        foreach (IAccount objAccountItem in objAccount)
                        {
                            int iResPartyIdentityKey = NullDefault.IntDefault;
                            if (resReturn.IsSuccess)
                            {
                                // The first contact's identity supplies the names. An account with
                                // no contacts leaves the key at the int default, and the identity
                                // is loaded with that value.
                                foreach (IAccountContact objAccountContactItem in objAccountItem.Contacts)
                                {
                                    iResPartyIdentityKey = objAccountContactItem.Identity.IdentityKey;
                                    break;
                                }

                                IContactIdentity objIdentity = NewComponent("Welririx.Resources.ContactIdentity", CurrentUser) as IContactIdentity;
                                string sFirstName = NullDefault.StringDefault;
                                string sLastName = NullDefault.StringDefault;

                                if (objIdentity != null)
                                {
                                    objIdentity.IdentityKey = iResPartyIdentityKey;
                                    resReturn += objIdentity.LoadByKey();
                                    if (resReturn.IsSuccess)
                                    {
                                        sLastName = objIdentity.LastName;
                                        sFirstName = objIdentity.FirstName;
                                    }
                                }

                                // Get Send Bill-To records
                                if (resReturn.IsSuccess)
                                {
                                    resReturn += objSendBillTo.GetSendBillToForAccount(objAccountItem.AccountKey);
                                }

                                // Send Bill-To data 
                                string strSendBillToAddress = NullDefault.StringDefault;
                                if (resReturn.IsSuccess && objSendBillTo.Count > 0)
                                {
                                    ISendBillTo objSendBillToItem = objSendBillTo[0] as ISendBillTo;

                                    resReturn += BuildSendBillToAddressString(objSendBillToItem, out strSendBillToAddress);
                                }

                                // Added for every account whatever resReturn holds, in the order
                                // of the parcel columns above.
                                dAccounts.Rows.Add(new object[] { objAccountItem.AccountKey, 
                                                     objAccountItem.Number,
                                                     sFirstName,
                                                     sLastName,							
                                                     objAccountItem.Parcel.ParcelID,
                                                     objAccountItem.OpenDate,
                                                     objAccountItem.CloseDate,
                                                     strSendBillToAddress});
                            }
                        }

                    }

                } 
                // ********************** Property Account ********************************
                else if (sMode.Equals("Property"))
                {

                }
		    }
		    else
		    {
			    // Reached when CompList has no account collection, for example after
			    // SetDefaultValues failed to create one.
			    resReturn += new Result(this, 1, ResultSeverity.Error, "AccountCollection component is NULL in GetAccounts()s.");
		    }

		    p_dAccounts = dAccounts;
		    return resReturn;
	    }

        /// <summary>
        /// Rebuilds the grid for the saved mode and then fills it from GetAccounts. Each GridColumn
        /// ID must equal a DataTable column name from GetAccounts for the same mode.
        /// </summary>
        private Result LoadGridData()
	    {
		    Result resReturn = Result.Success;

		    // Found by the same ID "grdAccount" that OnNavigationSelect reads the selection from.
		    Grid grdMain = FindControl("grdAccount") as Grid;

		    // Clears existing columns first so that a repeated load does not add the mode's
		    // columns twice.
		    grdMain.Columns.Clear();
		    grdMain.RefreshRate = 0;
		    // Single selection matches OnNavigationSelect, which reads only the first selected
		    // row.
		    grdMain.MultiSelect = false;
		    grdMain.CanSort = true;
			GridColumn gridColumn;
		
		    string sMode = Converter.CastToString(GetStateValue(m_SVMode));

		    string sAccountType = Converter.CastToString(GetStateValue(m_SVAccountType));
		    string sCapacity = Converter.CastToString(GetStateValue(m_SVCapacity));

		    if (sMode.Equals(m_SVAccountType) || sMode.Equals("AddressBUILDER") || sMode.Equals("AddressOWNER"))
		    {
				gridColumn = new GridColumn("gcAccountKey", "Account Key");
				gridColumn.DataType = Welririx.UI.Web.Controls.DataType.Int;
				// Hidden but kept as KeyColumn, so each row and the zoom below are tied to the
				// account key.
				gridColumn.HideAlways = true;
				gridColumn.ToolTip = "Account Key";
				grdMain.Columns.Add(gridColumn);
				grdMain.KeyColumn = "gcAccountKey";
		        
				gridColumn = new GridColumn("gcAccountNumber", "Account Number");
				gridColumn.DataType = Welririx.UI.Web.Controls.DataType.String;
				gridColumn.Width = new System.Web.UI.WebControls.Unit(100, System.Web.UI.WebControls.UnitType.Pixel);
				gridColumn.ToolTip = "Account Number";
				// Clicking an account number opens AccountInformationViewerApplet for the row's
				// gcAccountKey.
				gridColumn.Zoom = "Welririx.Billing.AccountInformationViewerApplet";
				gridColumn.ZoomColumn = "gcAccountKey";
				grdMain.Columns.Add(gridColumn);

				gridColumn = new GridColumn("gcFirstName", "First Name");
				gridColumn.DataType = Welririx.UI.Web.Controls.DataType.String;
				gridColumn.Width = new System.Web.UI.WebControls.Unit(100, System.Web.UI.WebControls.UnitType.Pixel);
				gridColumn.ToolTip = "First Name";
				grdMain.Columns.Add(gridColumn);


				gridColumn = new GridColumn("gcLastName", "Last Name");
				gridColumn.DataType = Welririx.UI.Web.Controls.DataType.String;
				gridColumn.Width = new System.Web.UI.WebControls.Unit(100, System.Web.UI.WebControls.UnitType.Pixel);
				gridColumn.ToolTip = "Last Name";
				grdMain.Columns.Add(gridColumn);

				gridColumn = new GridColumn("gcResponsibleParty", "Responsible Party");
				gridColumn.DataType = Welririx.UI.Web.Controls.DataType.String;
				gridColumn.Width = new System.Web.UI.WebControls.Unit(150, System.Web.UI.WebControls.UnitType.Pixel);
				gridColumn.ToolTip = "Responsible Party";
				grdMain.Columns.Add(gridColumn);


				// The header text is the value of m_SVAccountType, "Address".
				gridColumn = new GridColumn("gcAddress", m_SVAccountType);
				gridColumn.DataType = Welririx.UI.Web.Controls.DataType.String;
				gridColumn.Width = new System.Web.UI.WebControls.Unit(250, System.Web.UI.WebControls.UnitType.Pixel);
				gridColumn.ToolTip = "Address of the Account";
				grdMain.Columns.Add(gridColumn);
				
				gridColumn = new GridColumn("gcMoveInDate", "Move In");
				gridColumn.DataType = Welririx.UI.Web.Controls.DataType.Date;
				gridColumn.ToolTip = "Move In Date";
				grdMain.Columns.Add(gridColumn);

				gridColumn = new GridColumn("gcMoveOutDate", "Move Out");
				gridColumn.DataType = Welririx.UI.Web.Controls.DataType.Date;
				gridColumn.ToolTip = "Move Out Date";
				grdMain.Columns.Add(gridColumn);

                gridColumn = new GridColumn("gcSendBillTo", "Send Bills To");
                gridColumn.DataType = Welririx.UI.Web.Controls.DataType.String;
                gridColumn.Width = new System.Web.UI.WebControls.Unit(250, System.Web.UI.WebControls.UnitType.Pixel);
                gridColumn.ToolTip = "Send Bill To";
                grdMain.Columns.Add(gridColumn);


		    }
			else if (sMode.Equals("Identity"))
			{
			    gridColumn = new GridColumn("gcAccountKey", "Account Key");
				gridColumn.DataType = Welririx.UI.Web.Controls.DataType.Int;
				gridColumn.HideAlways = true;
				gridColumn.ToolTip = "Account Key";
				grdMain.Columns.Add(gridColumn);
				grdMain.KeyColumn = "gcAccountKey";
		        
				gridColumn = new GridColumn("gcAccountNumber", "Account Number");
				gridColumn.DataType = Welririx.UI.Web.Controls.DataType.String;
				gridColumn.Width = new System.Web.UI.WebControls.Unit(100, System.Web.UI.WebControls.UnitType.Pixel);
				gridColumn.ToolTip = "Account Number";
				gridColumn.Zoom = "Welririx.Billing.AccountInformationViewerApplet";
				gridColumn.ZoomColumn = "gcAccountKey";
				grdMain.Columns.Add(gridColumn);

				gridColumn = new GridColumn("gcFirstName", "First");
				gridColumn.DataType = Welririx.UI.Web.Controls.DataType.String;
				gridColumn.Width = new System.Web.UI.WebControls.Unit(100, System.Web.UI.WebControls.UnitType.Pixel);
				gridColumn.ToolTip = "First Name";
				grdMain.Columns.Add(gridColumn);

				gridColumn = new GridColumn("gcLastName", "Last");
				gridColumn.DataType = Welririx.UI.Web.Controls.DataType.String;
				gridColumn.Width = new System.Web.UI.WebControls.Unit(100, System.Web.UI.WebControls.UnitType.Pixel);
				gridColumn.ToolTip = "Last Name";
				grdMain.Columns.Add(gridColumn);
				
				gridColumn = new GridColumn("gcCustomer", "Customer");
				gridColumn.DataType = Welririx.UI.Web.Controls.DataType.String;
				gridColumn.Width = new System.Web.UI.WebControls.Unit(175, System.Web.UI.WebControls.UnitType.Pixel);
				gridColumn.ToolTip = "Customer";
				grdMain.Columns.Add(gridColumn);
				
				gridColumn = new GridColumn("gcOpenDate", "Open Date");
				gridColumn.DataType = Welririx.UI.Web.Controls.DataType.Date;
				gridColumn.ToolTip = "Open Date";
				grdMain.Columns.Add(gridColumn);
				
				gridColumn = new GridColumn("gcCloseDate", "Close Date");
				gridColumn.DataType = Welririx.UI.Web.Controls.DataType.Date;
				gridColumn.ToolTip = "Close Date";
				grdMain.Columns.Add(gridColumn);

 	
                gridColumn = new GridColumn("gcSendBillTo", "Send Bills To");
                gridColumn.DataType = Welririx.UI.Web.Controls.DataType.String;
                gridColumn.Width = new System.Web.UI.WebControls.Unit(250, System.Web.UI.WebControls.UnitType.Pixel);
                gridColumn.ToolTip = "Send Bill To";
                grdMain.Columns.Add(gridColumn);

			}		
		    else if (sMode.Equals("Parcel"))
		    {
				// Parcel mode also narrows the whole grid to 300 pixels.
				grdMain.Width = 300;

				gridColumn = new GridColumn("gcAccountKey", "Account Key");
				gridColumn.DataType = Welririx.UI.Web.Controls.DataType.Int;
				gridColumn.HideAlways = true;
				gridColumn.ToolTip = "Account Key";
				grdMain.Columns.Add(gridColumn);
				grdMain.KeyColumn = "gcAccountKey";
		        
				gridColumn = new GridColumn("gcAccountNumber", "Account Number");
				gridColumn.DataType = Welririx.UI.Web.Controls.DataType.String;
				gridColumn.Width = new System.Web.UI.WebControls.Unit(100, System.Web.UI.WebControls.UnitType.Pixel);
				gridColumn.ToolTip = "Account Number";
				gridColumn.Zoom = "Welririx.Billing.AccountInformationViewerApplet";
				gridColumn.ZoomColumn = "gcAccountKey";
				grdMain.Columns.Add(gridColumn);

				gridColumn = new GridColumn("gcFirstName", "First Name");
				gridColumn.DataType = Welririx.UI.Web.Controls.DataType.String;
				gridColumn.Width = new System.Web.UI.WebControls.Unit(100, System.Web.UI.WebControls.UnitType.Pixel);
				gridColumn.ToolTip = "First Name";
				grdMain.Columns.Add(gridColumn);

				gridColumn = new GridColumn("gcLastName", "Last Name");
				gridColumn.DataType = Welririx.UI.Web.Controls.DataType.String;
				gridColumn.Width = new System.Web.UI.WebControls.Unit(100, System.Web.UI.WebControls.UnitType.Pixel);
				gridColumn.ToolTip = "Last Name";
				grdMain.Columns.Add(gridColumn);

				gridColumn = new GridColumn("gcParcelID", "Parcel ID");
				gridColumn.DataType = Welririx.UI.Web.Controls.DataType.String;
				gridColumn.ToolTip = "Parcel ID";
				grdMain.Columns.Add(gridColumn);
				
				gridColumn = new GridColumn("gcOpenDate", "Open Date");
				gridColumn.DataType = Welririx.UI.Web.Controls.DataType.Date;
				gridColumn.ToolTip = "Open Date";
				grdMain.Columns.Add(gridColumn);

				gridColumn = new GridColumn("gcCloseDate", "Close Date");
				gridColumn.DataType = Welririx.UI.Web.Controls.DataType.Date;
				gridColumn.Width = new System.Web.UI.WebControls.Unit(100, System.Web.UI.WebControls.UnitType.Pixel);
				gridColumn.ToolTip = "Close Date";
				grdMain.Columns.Add(gridColumn);
				
 	
                gridColumn = new GridColumn("gcSendBillTo", "Send Bills To");
                gridColumn.DataType = Welririx.UI.Web.Controls.DataType.String;
                gridColumn.Width = new System.Web.UI.WebControls.Unit(250, System.Web.UI.WebControls.UnitType.Pixel);
                gridColumn.ToolTip = "Send Bill To";
                grdMain.Columns.Add(gridColumn);
		    }
		    else if (sMode.Equals("Property"))
		    {
		    }

		    DataTable dtAccounts = null;
		    // Columns are built before the data is fetched. The table is added only if GetAccounts
		    // succeeded, so on failure the grid shows its columns with no rows.
		    resReturn += GetAccounts(out dtAccounts);

			if(resReturn.IsSuccess)
			{
				grdMain.AddData(dtAccounts);
			}

		    return resReturn;
	    }


		/// <summary>
		/// Prompt a yes-no open message box based on the given message ID.
		/// </summary>
		/// <param name="p_strMsgID">ID of the local string holding the message</param>
		private Result DisplayMessage(string p_strMsgID)
		{
			Result resReturn = Result.Success;

			string sMessage = NullDefault.StringDefault;
			// Loads the message text for the given ID from the localized strings of this applet.
			resReturn += ServerApplication.Strings.LoadLocalString(ref sMessage, this, p_strMsgID);
			
			if(resReturn.IsSuccess)
			{		
				// Only the "Cancel" ID opens a box, a Yes/No with No as the default and
				// OnConfirmCancel as the callback; any other ID loads the text and shows nothing.
				if(p_strMsgID.Equals("Cancel"))
                    resReturn += OpenMessageBox(sMessage, CmdShowMessageBox.MessageBoxType.YesNo, new EventDelegate(OnConfirmCancel), CmdShowMessageBox.MessageBoxButton.No);
			}

			return resReturn;
		}

        // Function written to Build Send Bill-To address
        private Result BuildSendBillToAddressString(ISendBillTo p_objSendBillTo, out string p_strSendBillToAddress)
        {
            Result resReturn = Result.Success;

            string strSendBillToAddress = NullDefault.StringDefault;

            // Each non-empty part is appended to the starting default string with ", " after it,
            // except the postal code. For example, AddressLine1 "12 Main", City "Springfield",
            // State "IL" and PostalCode "62701", with AddressLine2 empty, append "12 Main, ",
            // "Springfield, ", "IL, " and "62701" in that order.
            if (p_objSendBillTo.AddressLine1.Length > 0)
                strSendBillToAddress = strSendBillToAddress + p_objSendBillTo.AddressLine1 + ", ";

            if (p_objSendBillTo.AddressLine2.Length > 0)
                strSendBillToAddress = strSendBillToAddress + p_objSendBillTo.AddressLine2 + ", ";

            if (p_objSendBillTo.City.Length > 0)
                strSendBillToAddress = strSendBillToAddress + p_objSendBillTo.City + ", ";

            if (p_objSendBillTo.State.Length > 0)
                strSendBillToAddress = strSendBillToAddress + p_objSendBillTo.State + ", ";

            if (p_objSendBillTo.PostalCode.Length > 0)
                strSendBillToAddress = strSendBillToAddress + p_objSendBillTo.PostalCode;

            // The out value is always assigned, and the result is always Success.
            p_strSendBillToAddress = strSendBillToAddress;

            return resReturn;
        }

	    #endregion
    }
}
