namespace Raltafen.Quarofen.WF.Engine
{

	using System;
	using System.Data;
	using global::Raltafen.Quarofen.DAL;

	public sealed class cActivityModels
	{
		
		#region Class Members
		
		
		#region Private Members

		private Guid priActivityModelGuid = System.Guid.Empty;

		private string priActivityModelName = string.Empty;

		private string priActivityModelDescription = string.Empty;

		private string priVersion = string.Empty;
		
		private string priActivityModelBlob = string.Empty;

		private string priActivityModelAuthor = string.Empty;

		private bool priIsVisibilityOpen = true;

		private bool priIsMutable = true;

		private bool priIsActive = false;

		private DateTime priLastModified = System.DateTime.Now;
		#endregion
		
		
		#region Select
		private static String ActivityModelsSelectAll = "SELECT ActivityModelGuid,ActivityModelName,ActivityModelDescription,Version,ActivityModelBlob,ActivityModelAuthor,IsVisibilityOpen,IsMutable,IsActive,LastModified FROM ActivityModels"; 
		
		
		private static String ActivityModelsSelect = "SELECT ActivityModelGuid,ActivityModelName,ActivityModelDescription,Version,ActivityModelBlob,ActivityModelAuthor,IsVisibilityOpen,IsMutable,IsActive,LastModified FROM ActivityModels WHERE ActivityModelGuid = @ActivityModelGuid"; 
		
		#endregion
		
		
		#region insert
		
		private static String ActivityModelsInsert = "INSERT INTO ActivityModels(ActivityModelGuid,ActivityModelName,ActivityModelDescription,Version,ActivityModelBlob,ActivityModelAuthor,IsVisibilityOpen,IsMutable,IsActive,LastModified) VALUES(@ActivityModelGuid,@ActivityModelName,@ActivityModelDescription,@Version,@ActivityModelBlob,@ActivityModelAuthor,@IsVisibilityOpen,@IsMutable,@IsActive,@LastModified)";
		
		#endregion
		
		
		#region Update
		
		private static String ActivityModelsUpdate = "UPDATE ActivityModels SET ActivityModelName=@ActivityModelName,ActivityModelDescription = @ActivityModelDescription,Version=@Version,ActivityModelBlob=@ActivityModelBlob,ActivityModelAuthor=@ActivityModelAuthor,IsVisibilityOpen=@IsVisibilityOpen,IsMutable=@IsMutable,IsActive=@IsActive,LastModified=@LastModified WHERE ActivityModelGuid=@ActivityModelGuid"; 
		
		#endregion
		
		
		#region Delete
		
		private static String ActivityModelsDelete = "DELETE FROM ActivityModels WHERE ActivityModelGuid = @ActivityModelGuid"; 
		
		#endregion
		
		#endregion

		public cActivityModels()
		{
			
		}
		

		#region Class Property Declarations
		public Guid ActivityModelGuid
		{
			get { return priActivityModelGuid; }
			set { priActivityModelGuid = value; }
		}

		public string ActivityModelName
		{
			get { return priActivityModelName; }
			set { priActivityModelName = value; }
		}

		public string ActivityModelDescription
		{
			get { return priActivityModelDescription; }
			set { priActivityModelDescription = value; }
		}

		public string Version
		{
			get { return priVersion; }
			set { priVersion = value; }
		}

		public string ActivityModelBlob
		{
			get { return priActivityModelBlob; }
			set { priActivityModelBlob = value; }
		}

		public string ActivityModelAuthor
		{
			get { return priActivityModelAuthor; }
			set { priActivityModelAuthor = value; }
		}

		public bool IsVisibilityOpen
		{
			get { return priIsVisibilityOpen; }
			set { priIsVisibilityOpen = value; }
		}

		public bool IsMutable
		{
			get { return priIsMutable; }
			set { priIsMutable = value; }
		}

		public bool IsActive
		{
			get { return priIsActive; }
			set { priIsActive = value; }
		}

		public DateTime LastModified
		{
			get { return priLastModified; }
			set { priLastModified = value; }
		}

		#endregion


		#region Class Methods

		#region Add
		public static void Add(Guid activityModelGuid, String activityModelName, String activityModelDescription, String version, String activityModelBlob, String activityModelAuthor, Boolean isVisibilityOpen, Boolean isMutable, Boolean isActive, DateTime lastModified, IDbTransaction transaction)
		{
			IDbDataParameter[] parameters = 
			{
				cSqlHelper.NewSqlParameter("@ActivityModelGuid", activityModelGuid),
				cSqlHelper.NewSqlParameter("@ActivityModelName", activityModelName),
				cSqlHelper.NewSqlParameter("@ActivityModelDescription", activityModelDescription),
				cSqlHelper.NewSqlParameter("@Version", version),
				cSqlHelper.NewSqlParameter("@ActivityModelBlob", activityModelBlob),
				cSqlHelper.NewSqlParameter("@ActivityModelAuthor", activityModelAuthor),
				cSqlHelper.NewSqlParameter("@IsVisibilityOpen", isVisibilityOpen),
				cSqlHelper.NewSqlParameter("@IsMutable", isMutable),
				cSqlHelper.NewSqlParameter("@IsActive", isActive),
				cSqlHelper.NewSqlParameter("@LastModified", lastModified)};

			cSqlHelper.ExecuteNonQuery(transaction, CommandType.Text, ActivityModelsInsert, parameters);
		}

		public static void Add(object objActivityModels, IDbTransaction transaction)
		{
			Add((objActivityModels as cActivityModels).priActivityModelGuid, (objActivityModels as cActivityModels).priActivityModelName, (objActivityModels as cActivityModels).priActivityModelDescription, (objActivityModels as cActivityModels).priVersion, (objActivityModels as cActivityModels).priActivityModelBlob, (objActivityModels as cActivityModels).priActivityModelAuthor, (objActivityModels as cActivityModels).priIsVisibilityOpen, (objActivityModels as cActivityModels).priIsMutable, (objActivityModels as cActivityModels).priIsActive, (objActivityModels as cActivityModels).priLastModified, transaction);
		}
		#endregion


		#region Update
		public static void Update(Guid activityModelGuid, String activityModelName, String activityModelDescription, String version, String activityModelBlob, String activityModelAuthor, Boolean isVisibilityOpen, Boolean isMutable, Boolean isActive, DateTime lastModified, IDbTransaction transaction)
		{
			IDbDataParameter[] parameters = 
			{
				cSqlHelper.NewSqlParameter("@ActivityModelGuid", activityModelGuid),
				cSqlHelper.NewSqlParameter("@ActivityModelName", activityModelName),
				cSqlHelper.NewSqlParameter("@ActivityModelDescription", activityModelDescription),
				cSqlHelper.NewSqlParameter("@Version", version),
				cSqlHelper.NewSqlParameter("@ActivityModelBlob", activityModelBlob),
				cSqlHelper.NewSqlParameter("@ActivityModelAuthor", activityModelAuthor),
				cSqlHelper.NewSqlParameter("@IsVisibilityOpen", isVisibilityOpen),
				cSqlHelper.NewSqlParameter("@IsMutable", isMutable),
				cSqlHelper.NewSqlParameter("@IsActive", isActive),
				cSqlHelper.NewSqlParameter("@LastModified", lastModified)};

			cSqlHelper.ExecuteNonQuery(transaction, CommandType.Text, ActivityModelsUpdate, parameters);
		}
		#endregion


		#region Delete
		public static void Delete(Guid activityModelGuid, IDbTransaction transaction)
		{
			IDbDataParameter[] parameters = 
			{
				cSqlHelper.NewSqlParameter("@ActivityModelGuid", activityModelGuid)};

			cSqlHelper.ExecuteNonQuery(transaction, CommandType.Text, ActivityModelsDelete, parameters);
		}
		#endregion


		#region Select
		public static IDataReader Select(Guid activityModelGuid, IDbTransaction transaction)
		{
			IDbDataParameter[] parameters = 
			{
				cSqlHelper.NewSqlParameter("@ActivityModelGuid", activityModelGuid)};

			return cSqlHelper.ExecuteReader(transaction, CommandType.Text, ActivityModelsSelect, parameters);
		}

		public static IDataReader SelectAll(IDbTransaction transaction)
		{
			return cSqlHelper.ExecuteReader(transaction, CommandType.Text, ActivityModelsSelectAll);
		}
		#endregion

		#endregion
	}
}
