/*
 * Holds the table and column name strings used when creating the client table and when filling
 * ContentValues for inserts.
 */
namespace AlraRia.Screens.SQLite
{
    public class TableColumnName
	{

		public class LoginTableColumn
		{
			public string CP_ClientID = "CP_ClientID";
			public string CP_OrganisationName = "CP_OrganisationName";
			public string CP_AuthorizedName = "CP_AuthorizedName";
			public string CP_Designation = "CP_Designation";
			public string US_Photo = "US_Photo";
			public string LoginTable_NAME = "ClientDetail";
			public string CP_EntrollmentNo = "CP_EntrollmentNo";
		}
	

	}
}
