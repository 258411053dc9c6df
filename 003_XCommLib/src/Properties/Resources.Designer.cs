namespace X.CommLib.Properties
{
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// 强类型资源类，用于查找本地化的字符串。
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal Resources()
        {
        }

        /// <summary>
        /// 返回此类使用的缓存的 ResourceManager 实例。
        /// </summary>
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("X.CommLib.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// 为所有资源查找重写当前线程的 CurrentUICulture 属性。
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        /// <summary>
        /// FreeFileSync 批处理模板（%sourceDirectory% 与 %targetDirectory% 待填写）
        /// </summary>
        internal static byte[] BatchRunTemplate => (byte[])ResourceManager.GetObject("BatchRunTemplate", Culture);

        internal static string AdvInstBuilder_AddFileDoesntExist => ResourceManager.GetString("AdvInstBuilder_AddFileDoesntExist", Culture);

        internal static string AdvInstBuilder_AddFiles => ResourceManager.GetString("AdvInstBuilder_AddFiles", Culture);

        internal static string AdvInstBuilder_AdvInstBuilder_DontSetValidBuilderName => ResourceManager.GetString("AdvInstBuilder_AdvInstBuilder_DontSetValidBuilderName", Culture);

        internal static string AdvInstBuilder_BuildFailed => ResourceManager.GetString("AdvInstBuilder_BuildFailed", Culture);

        internal static string AdvInstBuilder_CannotFindNode => ResourceManager.GetString("AdvInstBuilder_CannotFindNode", Culture);

        internal static string AdvInstBuilder_CannotFindShortcut => ResourceManager.GetString("AdvInstBuilder_CannotFindShortcut", Culture);

        internal static string AdvInstBuilder_CantFindAdvInstallerAppPath => ResourceManager.GetString("AdvInstBuilder_CantFindAdvInstallerAppPath", Culture);

        internal static string AdvInstBuilder_CantFindAdvInstallerBuildAppPath => ResourceManager.GetString("AdvInstBuilder_CantFindAdvInstallerBuildAppPath", Culture);

        internal static string AdvInstBuilder_CantFindUrlInNode => ResourceManager.GetString("AdvInstBuilder_CantFindUrlInNode", Culture);

        internal static string AdvInstBuilder_ChangeApplicationFolder => ResourceManager.GetString("AdvInstBuilder_ChangeApplicationFolder", Culture);

        internal static string AdvInstBuilder_ChangeApplicationShortcutFolder => ResourceManager.GetString("AdvInstBuilder_ChangeApplicationShortcutFolder", Culture);

        internal static string AdvInstBuilder_ChangeOutDirctory => ResourceManager.GetString("AdvInstBuilder_ChangeOutDirctory", Culture);

        internal static string AdvInstBuilder_ChangeOutFile => ResourceManager.GetString("AdvInstBuilder_ChangeOutFile", Culture);

        internal static string AdvInstBuilder_ComponentDoesNotExists => ResourceManager.GetString("AdvInstBuilder_ComponentDoesNotExists", Culture);

        internal static string AdvInstBuilder_ConfigFileAlreadyExists => ResourceManager.GetString("AdvInstBuilder_ConfigFileAlreadyExists", Culture);

        internal static string AdvInstBuilder_ConfigFileCreateionFailed => ResourceManager.GetString("AdvInstBuilder_ConfigFileCreateionFailed", Culture);

        internal static string AdvInstBuilder_CreateConfigFile => ResourceManager.GetString("AdvInstBuilder_CreateConfigFile", Culture);

        internal static string AdvInstBuilder_DidntFindBinaryRsourceNode => ResourceManager.GetString("AdvInstBuilder_DidntFindBinaryRsourceNode", Culture);

        internal static string AdvInstBuilder_DonotSetVaildOutputFile => ResourceManager.GetString("AdvInstBuilder_DonotSetVaildOutputFile", Culture);

        internal static string AdvInstBuilder_DontSetValidFolderName => ResourceManager.GetString("AdvInstBuilder_DontSetValidFolderName", Culture);

        internal static string AdvInstBuilder_ErrorOccurredOperation => ResourceManager.GetString("AdvInstBuilder_ErrorOccurredOperation", Culture);

        internal static string AdvInstBuilder_InvalidComponentName => ResourceManager.GetString("AdvInstBuilder_InvalidComponentName", Culture);

        internal static string AdvInstBuilder_NodeAlreadyExists => ResourceManager.GetString("AdvInstBuilder_NodeAlreadyExists", Culture);

        internal static string AdvInstBuilder_NodeCantBeNull => ResourceManager.GetString("AdvInstBuilder_NodeCantBeNull", Culture);

        internal static string AdvInstBuilder_NodeCantModify => ResourceManager.GetString("AdvInstBuilder_NodeCantModify", Culture);

        internal static string AdvInstBuilder_NodeCantNull => ResourceManager.GetString("AdvInstBuilder_NodeCantNull", Culture);

        internal static string AdvInstBuilder_NodeDoesNotBelongToAnyDocument => ResourceManager.GetString("AdvInstBuilder_NodeDoesNotBelongToAnyDocument", Culture);

        internal static string AdvInstBuilder_NodeNotSetInTheDocument => ResourceManager.GetString("AdvInstBuilder_NodeNotSetInTheDocument", Culture);

        internal static string AdvInstBuilder_OperationParameters => ResourceManager.GetString("AdvInstBuilder_OperationParameters", Culture);

        internal static string AdvInstBuilder_SaveProject => ResourceManager.GetString("AdvInstBuilder_SaveProject", Culture);

        internal static string AdvInstBuilder_SetVersion => ResourceManager.GetString("AdvInstBuilder_SetVersion", Culture);

        internal static string AdvInstBuilder_UpdateProductProperty => ResourceManager.GetString("AdvInstBuilder_UpdateProductProperty", Culture);

        internal static string AdvInstBuilder_WithoutCompilingResults => ResourceManager.GetString("AdvInstBuilder_WithoutCompilingResults", Culture);

        internal static string AppConfigReader_GetCallPropertyName_AllowGetOrSetPropertyOnly => ResourceManager.GetString("AppConfigReader_GetCallPropertyName_AllowGetOrSetPropertyOnly", Culture);

        internal static string AppConfigReader_GetCallPropertyName_AllowGetPropertyOnly => ResourceManager.GetString("AppConfigReader_GetCallPropertyName_AllowGetPropertyOnly", Culture);

        internal static string AppConfigReader_GetCallPropertyName_AllowSetPropertyOnly => ResourceManager.GetString("AppConfigReader_GetCallPropertyName_AllowSetPropertyOnly", Culture);

        internal static string AppConfigReader_LoadConfiguration_ExtensionMostBeConfig => ResourceManager.GetString("AppConfigReader_LoadConfiguration_ExtensionMostBeConfig", Culture);

        internal static string AppConfigReader_LoadConfiguration_MustWantSameFileWithName => ResourceManager.GetString("AppConfigReader_LoadConfiguration_MustWantSameFileWithName", Culture);

        internal static string AppConfigReader_LoadConfiguration_PleaseEnterValidFileName => ResourceManager.GetString("AppConfigReader_LoadConfiguration_PleaseEnterValidFileName", Culture);

        internal static string DbHelper_CleanTable_UsersTableNotExist => ResourceManager.GetString("DbHelper_CleanTable_UsersTableNotExist", Culture);

        internal static string DbHelper_CreateConnectionFromConfig_UnableCreateConnection => ResourceManager.GetString("DbHelper_CreateConnectionFromConfig_UnableCreateConnection", Culture);

        internal static string DbHelper_CreateDbHelperFromProviderName_DatabaseTypeNotSupported => ResourceManager.GetString("DbHelper_CreateDbHelperFromProviderName_DatabaseTypeNotSupported", Culture);

        internal static string DbHelper_GenerateCreateAutoIncrementColumnSql_NotSetToAddColumn => ResourceManager.GetString("DbHelper_GenerateCreateAutoIncrementColumnSql_NotSetToAddColumn", Culture);

        internal static string DbHelper_GetConnectionString_ConnectionConfigureDoesNotExist => ResourceManager.GetString("DbHelper_GetConnectionString_ConnectionConfigureDoesNotExist", Culture);

        internal static string DbHelper_GetSqlDataTypeString_NotSupportedDataType => ResourceManager.GetString("DbHelper_GetSqlDataTypeString_NotSupportedDataType", Culture);

        internal static string DbHelper_InitInsertCommand_NeedSpecifiedValue => ResourceManager.GetString("DbHelper_InitInsertCommand_NeedSpecifiedValue", Culture);

        internal static string ExcelDbTool_CreateConnection_DoesNotDefineDataFile => ResourceManager.GetString("ExcelDbTool_CreateConnection_DoesNotDefineDataFile", Culture);

        internal static string ExcelDbTool_GetConnectionString_DoesNotFindExcelVersion => ResourceManager.GetString("ExcelDbTool_GetConnectionString_DoesNotFindExcelVersion", Culture);

        internal static string ExcelDbTool_GetConnectionString_UnableFindDatabaseEngine => ResourceManager.GetString("ExcelDbTool_GetConnectionString_UnableFindDatabaseEngine", Culture);

        internal static string FontHelper_CopyFontToFontsDirectory_UnableGetFontName => ResourceManager.GetString("FontHelper_CopyFontToFontsDirectory_UnableGetFontName", Culture);

        internal static string FontHelper_GetFontDir_CannotLocateWindowsDirectory => ResourceManager.GetString("FontHelper_GetFontDir_CannotLocateWindowsDirectory", Culture);

        internal static string FontHelper_GetFontDir_UnableToLocateFontDirectory => ResourceManager.GetString("FontHelper_GetFontDir_UnableToLocateFontDirectory", Culture);

        internal static string FontHelper_InstallFonts_FailedInstallFonts => ResourceManager.GetString("FontHelper_InstallFonts_FailedInstallFonts", Culture);

        internal static string FontHelper_InstallZipFont_FontDirectoryDoesNotExist => ResourceManager.GetString("FontHelper_InstallZipFont_FontDirectoryDoesNotExist", Culture);

        internal static string JsonDatas_Initialize_InvalidConfigurationFilePath => ResourceManager.GetString("JsonDatas_Initialize_InvalidConfigurationFilePath", Culture);

        internal static string JsonDatas_Save_NoSetSaveFilePath => ResourceManager.GetString("JsonDatas_Save_NoSetSaveFilePath", Culture);

        internal static string LogHelper_ConfigureLog4Net__NotFoundResourceFile => ResourceManager.GetString("LogHelper_ConfigureLog4Net__NotFoundResourceFile", Culture);

        internal static string LogHelper_ProcessUnknowError_InfoContent => ResourceManager.GetString("LogHelper_ProcessUnknowError_InfoContent", Culture);

        internal static string LogHelper_ProcessUnknowError_InfoSender => ResourceManager.GetString("LogHelper_ProcessUnknowError_InfoSender", Culture);

        internal static string LogHelper_ProcessUnknowError_InfoSenderType => ResourceManager.GetString("LogHelper_ProcessUnknowError_InfoSenderType", Culture);

        internal static string LogHelper_ProcessUnknowError_InfoType => ResourceManager.GetString("LogHelper_ProcessUnknowError_InfoType", Culture);

        internal static string LogHelper_ProcessUnknowError_UnhandledExceptionOccursInAppDomain => ResourceManager.GetString("LogHelper_ProcessUnknowError_UnhandledExceptionOccursInAppDomain", Culture);

        internal static string LogHelper_ProcessUnknowError_UnhandledExceptionOccursInThread => ResourceManager.GetString("LogHelper_ProcessUnknowError_UnhandledExceptionOccursInThread", Culture);

        internal static string LogHelper_RecodeAppInfo_AppTitle => ResourceManager.GetString("LogHelper_RecodeAppInfo_AppTitle", Culture);

        internal static string LogHelper_RecodeAppInfo_AppVersion => ResourceManager.GetString("LogHelper_RecodeAppInfo_AppVersion", Culture);

        internal static string LogHelper_TestMultiLanguage_MultiLanguageString => ResourceManager.GetString("LogHelper_TestMultiLanguage_MultiLanguageString", Culture);

        internal static string LoggingEventArgs_ToString_LogDate => ResourceManager.GetString("LoggingEventArgs_ToString_LogDate", Culture);

        internal static string LoggingEventArgs_ToString_LogDetail => ResourceManager.GetString("LoggingEventArgs_ToString_LogDetail", Culture);

        internal static string LoggingEventArgs_ToString_LogSender => ResourceManager.GetString("LoggingEventArgs_ToString_LogSender", Culture);

        internal static string LoggingEventArgs_ToString_LogType => ResourceManager.GetString("LoggingEventArgs_ToString_LogType", Culture);

        internal static string MysqlDbTool_CreateDbFile_DoesNotSupportThisOperation => ResourceManager.GetString("MysqlDbTool_CreateDbFile_DoesNotSupportThisOperation", Culture);

        internal static string MysqlDbTool_GenerateCreateColumnsSql_SetThePrimaryKey => ResourceManager.GetString("MysqlDbTool_GenerateCreateColumnsSql_SetThePrimaryKey", Culture);

        internal static string MysqlDbTool_GetSqlDataTypeString_UnsupportedDataType => ResourceManager.GetString("MysqlDbTool_GetSqlDataTypeString_UnsupportedDataType", Culture);

        internal static string OleDbTool_CreateConnection_DatafileDoesNotExist => ResourceManager.GetString("OleDbTool_CreateConnection_DatafileDoesNotExist", Culture);

        internal static string OleDbTool_CreateConnection_DoesNotDefineDataFilePath => ResourceManager.GetString("OleDbTool_CreateConnection_DoesNotDefineDataFilePath", Culture);

        internal static string OleDbTool_CreateDbFile_DatabaseFileAlreadyExists => ResourceManager.GetString("OleDbTool_CreateDbFile_DatabaseFileAlreadyExists", Culture);

        internal static string OleDbTool_CreateDbFile_FailedToCreateAccessdatabase => ResourceManager.GetString("OleDbTool_CreateDbFile_FailedToCreateAccessdatabase", Culture);

        internal static string OleDbTool_GetConnectionString_UnableToGetDatabaseEngine => ResourceManager.GetString("OleDbTool_GetConnectionString_UnableToGetDatabaseEngine", Culture);

        internal static string OleDbTool_GetSqlDataTypeString_UnsupportedDataType => ResourceManager.GetString("OleDbTool_GetSqlDataTypeString_UnsupportedDataType", Culture);

        internal static string SqliteDbTool_CreateDbFile_DatabaseAlreadyExists => ResourceManager.GetString("SqliteDbTool_CreateDbFile_DatabaseAlreadyExists", Culture);

        internal static string TaskWorkHelper_RunTaskWorks_NoSpecifiedWorkFunction => ResourceManager.GetString("TaskWorkHelper_RunTaskWorks_NoSpecifiedWorkFunction", Culture);

        internal static string TaskWorkHelper_RunTaskWorks_WrongTaskNumber => ResourceManager.GetString("TaskWorkHelper_RunTaskWorks_WrongTaskNumber", Culture);

        internal static string ValuesCore_SetProperty_PropertyNotExist => ResourceManager.GetString("ValuesCore_SetProperty_PropertyNotExist", Culture);

        internal static string XMLValuesCore_Save_ProfilePathNotDefined => ResourceManager.GetString("XMLValuesCore_Save_ProfilePathNotDefined", Culture);
    }
}
