/*
 * Defines the app's local SQLite schema: a single client-detail table with text columns and a blob
 * photo column, named through a LoginTableColumn instance. Android calls OnCreate on first open
 * and OnUpgrade when DATABASE_VERSION changes.
 */
namespace AlraRia.Screens.SQLite
{
    using Android.Content;
    using Android.Database.Sqlite;

    public class SQLiteDB : SQLiteOpenHelper
	{
		TableColumnName.LoginTableColumn loginModel = new TableColumnName.LoginTableColumn();
		  
		public static string DATABASE_NAME = "ObvavexTherm.db";
		public static int DATABASE_VERSION = 1;
	
		public SQLiteDB(Context context) : base(context, DATABASE_NAME, null, DATABASE_VERSION)
		{
		}

		public override void OnCreate(SQLiteDatabase db)
		{

			
			string sqlLogin = "create table " + loginModel.LoginTable_NAME + "(" + loginModel.CP_ClientID + " varchar(14), " +
                    loginModel.CP_AuthorizedName + " varchar(100)," + loginModel.CP_Designation + " varchar(20)," + loginModel.CP_EntrollmentNo + " varchar(11)," +loginModel.CP_OrganisationName +" varchar(100)," + loginModel.US_Photo + " Blob);";
			
			
			db.ExecSQL(sqlLogin);
		}

		public override void OnUpgrade(SQLiteDatabase db, int oldVersion, int newVersion)
		{
			// Any version change drops the table and calls OnCreate to rebuild it empty, so every
			// stored row is lost.
			db.ExecSQL("DROP TABLE IF EXISTS " + loginModel.LoginTable_NAME);
			OnCreate(db);
		}
	}
}
