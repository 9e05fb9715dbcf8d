/*
 * Reads and replaces the cached client rows through the SQLiteDB helper. The constructor builds
 * the helper, and open stores a writable connection in the shared database field. The insert and
 * delete methods test that field's IsOpen, so open must have run first or they fail inside their
 * catch blocks. FullDBInsertionOfUsersTable empties the table and writes each model, turning
 * Base64 photo text into blob bytes. LoadClientDetail does the reverse for one client ID. Both
 * close the connection when they finish, and the next call fetches WritableDatabase again.
 */
namespace AlraRia.Screens.SQLite
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
     
    using Android.Content;
    using Android.Database;
    using Android.Database.Sqlite;
    using Android.OS;
    using Android.Preferences;

    using NorveTec.BusinessLayer;
    public class SqliteDatabseHelper
	{
		private SQLiteDB db;
		/// <summary>
		/// Connection shared by all methods; it is set by open, reassigned on demand, and closed at
		/// the end of each insert or load.
		/// </summary>
		SQLiteDatabase database;
		private static String _key = "YOUR_KEY_HERE";
		ISharedPreferences spData;
		ISharedPreferencesEditor spEditor;
		Context _context;
		LoginModel loginModel = new LoginModel();
		TableColumnName.LoginTableColumn LoginTableColumn = new TableColumnName.LoginTableColumn();
		public SqliteDatabseHelper(Context context)
		{

			_context = context;
			// With a null context no helper is created, so every later call throws and the
			// exception is swallowed by that call's catch.
			if (_context != null)
			{
				try
				{
					db = new SQLiteDB(_context);
				}
				catch (Exception ex)
				{
				}
			}
		}

		public void open()
		{
			try
			{
				database = db.WritableDatabase;
			}
			catch (Exception ex)
			{
			}
		}

		public void close()
		{
			try
			{
				db.Close();
			}
			catch (Exception ex)
			{
			}
		}

	 
		/// <summary>
		/// Replaces the whole table with the given list. It returns "Success" after every row is
		/// inserted, or "Fail" if any step throws; rows inserted before the exception remain.
		/// </summary>
		public string FullDBInsertionOfUsersTable(List<LoginModel> TableColumnValues)
		{
			string result = string.Empty;
			byte[] Bytephoto = null;
			
			// The clear runs outside the try block, and its own failure is swallowed, so insertion
			// still goes ahead.
			deleteAll(LoginTableColumn.LoginTable_NAME);
		 
			try
			{
				if (!database.IsOpen)
				{
					 database = db.WritableDatabase;
				}


					// One ContentValues instance is reused, but every row puts all six keys, so no
					// value carries over from the previous row.
					ContentValues values = new ContentValues();
				for (var i = 0; i < TableColumnValues.Count; i++)
				{
					values.Put(LoginTableColumn.CP_ClientID, TableColumnValues[i].CP_ClientID);
					values.Put(LoginTableColumn.CP_AuthorizedName, TableColumnValues[i].CP_AuthorizedName);
					values.Put(LoginTableColumn.CP_Designation, TableColumnValues[i].CP_Designation);
					values.Put(LoginTableColumn.CP_OrganisationName, TableColumnValues[i].CP_OrganisationName);
					values.Put(LoginTableColumn.CP_EntrollmentNo, TableColumnValues[i].CP_EntrollmentNo);
					// Only an exact empty string yields a null blob. Other text is Base64-decoded,
					// e.g. "AQID" becomes the bytes 1, 2, 3, and invalid Base64 throws and ends
					// the batch with "Fail".
					if (TableColumnValues[i].US_Photo != "")
					{
						Bytephoto = Convert.FromBase64String(TableColumnValues[i].US_Photo??"");
					}
					else
					{
						Bytephoto = null;
					}

					values.Put(LoginTableColumn.US_Photo, Bytephoto); 
					database.Insert(LoginTableColumn.LoginTable_NAME, null, values);
				}
				database.Close();
				return result = "Success";
			}
			catch (Exception  ex)
			{
				result = "Fail";			 
			}
			return result;
		}

		/// <summary>
		/// Returns every row whose client ID equals ClientID, with photo blobs re-encoded as
		/// Base64. A null ID is bound as an empty string, and on any error it returns the rows read
		/// so far, possibly none.
		/// </summary>
		public List<LoginModel> LoadClientDetail(string  ClientID)
		{
			List<LoginModel> listLogin = new List<LoginModel>();
			ICursor c = null;

			try
			{ 
				string query = string.Empty;
				// The ID is bound through the ? placeholder, so it is passed as a value and not
				// spliced into the SQL text.
				query = "SELECT  * FROM " + LoginTableColumn.LoginTable_NAME + " where " + LoginTableColumn.CP_ClientID + " = ?"; 
				database = db.WritableDatabase;
				c = database.RawQuery(query, new string[] { ClientID ?? "" });
				if (c.MoveToFirst())
				{
					do
					{
						// A new model per row is required; reusing one instance would make every
						// list entry the same object.
						loginModel = new LoginModel();
						loginModel.CP_AuthorizedName = c.GetString(c.GetColumnIndex("CP_AuthorizedName"));
						loginModel.CP_ClientID = c.GetString(c.GetColumnIndex("CP_ClientID"));
						loginModel.CP_Designation = c.GetString(c.GetColumnIndex("CP_Designation"));
						loginModel.CP_OrganisationName = c.GetString(c.GetColumnIndex("CP_OrganisationName")); 
						loginModel.CP_EntrollmentNo = c.GetString(c.GetColumnIndex("CP_EntrollmentNo"));
						byte[] photo = c.GetBlob(c.GetColumnIndex("US_Photo"));
						// A null blob keeps US_Photo null instead of being encoded.
						loginModel.US_Photo = photo != null ? Convert.ToBase64String(photo) : null; 
						listLogin.Add(loginModel);

					} while (c.MoveToNext());
				}
				database.Close();
			}
			catch (Exception ex)
			{

			}
			finally
			{
				// The cursor is closed even when reading throws; the database is closed only on
				// the success path.
				c?.Close();
			}
			return listLogin;
		}
 
		/// <summary>
		/// Deletes every row of the named table but keeps the table itself. The name is
		/// concatenated into the SQL, and the caller here passes LoginTable_NAME.
		/// </summary>
		public void deleteAll(string TableName)
		{			
			try
			{
				if (!database.IsOpen)
				{
					database = db.WritableDatabase;
				}
				database.ExecSQL("delete from " + TableName);
			}
			catch (Exception ex)
			{
				 
			}
		}
    }
}
