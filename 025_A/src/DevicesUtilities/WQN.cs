/*
 * Declares P/Invoke entry points into the native DAAPI.dll, along with three event-type codes.
 * Each call returns an int status and is declared with SetLastError, so Marshal.GetLastWin32Error
 * is valid right after it. CharSet.Unicode and ExactSpelling mean strings travel as UTF-16 and
 * each EntryPoint name is looked up as written, with no A or W suffix tried. CAGetFolderInfo,
 * CAFreeFolderInfoStructure, CAReadItem, CAWriteItem and CAFreeItemData are each declared more
 * than once under one EntryPoint, so callers can pass either a raw nint or a struct by reference.
 */
using System;
using System.Runtime.InteropServices;
using A;

namespace DevicesUtilities
{
	class WQN
	{
		#region APIs
		public const int API_DL_EVENT = 30;
		public const int API_AT_EVENT = 31;
		public const int API_ME_EVENT = 32;

		/// <summary>
		/// Takes an internal code and a version; Terminate below takes the same internal code
		/// alone.
		/// </summary>
		[System.Runtime.InteropServices.DllImportAttribute("DAAPI.dll", EntryPoint = "CAAPI_Initialize", ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
		public static extern int Initialize(
			int InternalCode, int _Version);
		
		[System.Runtime.InteropServices.DllImportAttribute("DAAPI.dll", EntryPoint = "CAAPI_Terminate", ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
		public static extern int Terminate(
			int InternalCode);
		
		[System.Runtime.InteropServices.DllImportAttribute("DAAPI.dll", EntryPoint = "CAGetAPIVersion", ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
		public static extern int GetApiVersion();
		// Database Manipulation Functions
		[System.Runtime.InteropServices.DllImportAttribute("DAAPI.dll", EntryPoint = "DAOpenCA", ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
		public static extern int OpenCA(
			[System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string ServerName,
			ref int _Version,
			int SessionID,
			[System.Runtime.InteropServices.OutAttribute()] out nint SH);
		
		/// <summary>
		/// Takes the SH handle that OpenCA writes through its out parameter. OpenCA's ref _Version
		/// is marshalled both ways, so the native side can change the caller's value.
		/// </summary>
		[System.Runtime.InteropServices.DllImportAttribute("DAAPI.dll", EntryPoint = "DACloseCA", ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
		public static extern int CloseCA(
			nint SH);
		
		/// <summary>
		/// This overload passes _FolderID as a raw pointer-sized value. The next one, on the same
		/// entry point, passes a VQN by ref in both directions, so native code can fill the managed
		/// struct.
		/// </summary>
		[System.Runtime.InteropServices.DllImportAttribute("DAAPI.dll", EntryPoint = "CAGetFolderInfo", ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
		public static extern int GetFolderInfo(
			nint SH,
			nint _FolderID);

		[System.Runtime.InteropServices.DllImportAttribute("DAAPI.dll", EntryPoint = "CAGetFolderInfo", ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
		public static extern int GetFolderInfo(
			nint SH,
			ref VQN _FolderInfo);
		
		/// <summary>
		/// Both overloads reach CAFreeFolderInfoStructure: one with a raw nint, the other with a
		/// VQN passed by reference and marked [In].
		/// </summary>
		[System.Runtime.InteropServices.DllImportAttribute("DAAPI.dll", EntryPoint = "CAFreeFolderInfoStructure", ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
		public static extern int FreeFolderInfoStructure(
			nint SH);
		
		[System.Runtime.InteropServices.DllImportAttribute("DAAPI.dll", EntryPoint = "CAFreeFolderInfoStructure", ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
		public static extern int FreeFolderInfoStructure(
			[System.Runtime.InteropServices.In] ref VQN P);

		/// <summary>
		/// Takes a handle named OD, as the item calls do, plus filter and sorter codes, and fills a
		/// PQN passed by ref in both directions; FreeIdListStructure below takes that PQN back,
		/// marked [In].
		/// </summary>
		[System.Runtime.InteropServices.DllImportAttribute("DAAPI.dll", EntryPoint = "CAGetIDList", ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
		public static extern int GetIDList(
			nint OD,
			int _FileFilter,
			int _FileSorter,
			ref PQN IDListOut);
		
		[System.Runtime.InteropServices.DllImportAttribute("DAAPI.dll", EntryPoint = "CAFreeIdListStructure", ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
		public static extern int FreeIdListStructure(
			[System.Runtime.InteropServices.In] ref PQN IDListOut);

		/// <summary>
		/// Native code writes an operation handle through out pOH, and the caller receives it only
		/// once the call returns.
		/// </summary>
		[System.Runtime.InteropServices.DllImportAttribute("DAAPI.dll", EntryPoint = "CABeginOperation", ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
		public static extern int BeginOperation(
			nint SH,
			int _OperationMode,
			out nint pOH);

		/// <summary>
		/// CAReadItem has five shapes: ItemData is either a raw nint to memory the caller provides,
		/// or a CWN, UWN, FWN or EWN by ref, marshalled both ways so native code can fill it. KN,
		/// an OQN, is passed by reference with [In]. Non-blittable data is then copied only into
		/// the call, while a blittable struct is pinned and any native writes show through.
		/// </summary>
		[System.Runtime.InteropServices.DllImportAttribute("DAAPI.dll", EntryPoint = "CAReadItem", ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
		public static extern int ReadItem(
			nint OD,
			[System.Runtime.InteropServices.In] ref OQN KN,
			int OA,
			int MN,
			nint ItemData);
		
		[System.Runtime.InteropServices.DllImportAttribute("DAAPI.dll", EntryPoint = "CAReadItem", ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
		public static extern int ReadItem(
			nint OD,
			[System.Runtime.InteropServices.In] ref OQN KN,
			int OA,
			int MN,
			ref CWN ItemData);
		
		[System.Runtime.InteropServices.DllImportAttribute("DAAPI.dll", EntryPoint = "CAReadItem", ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
		public static extern int ReadItem(
			nint OD,
			[System.Runtime.InteropServices.In] ref OQN KN,
			int OA,
			int MN,
			ref UWN ItemData);
		
		[System.Runtime.InteropServices.DllImportAttribute("DAAPI.dll", EntryPoint = "CAReadItem", ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
		public static extern int ReadItem(
			nint OD,
			[System.Runtime.InteropServices.In] ref OQN KN,
			int OA,
			int MN,
			ref FWN ItemData);
		
		[System.Runtime.InteropServices.DllImportAttribute("DAAPI.dll", EntryPoint = "CAReadItem", ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
		public static extern int ReadItem(
			nint OD,
			[System.Runtime.InteropServices.In] ref OQN KN,
			int OA,
			int MN,
			ref EWN ItemData);
		
		/// <summary>
		/// CAWriteItem takes the item as a raw nint or as an EWN passed by reference and marked
		/// [In], as input to the call.
		/// </summary>
		[System.Runtime.InteropServices.DllImportAttribute("DAAPI.dll", EntryPoint = "CAWriteItem", ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
		public static extern int WriteItem(
			nint OD,
			[System.Runtime.InteropServices.In] ref OQN KN,
			int OA,
			int MA,
			nint ItemData);
		
		[System.Runtime.InteropServices.DllImportAttribute("DAAPI.dll", EntryPoint = "CAWriteItem", ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
		public static extern int WriteItem(
			nint OD,
			[System.Runtime.InteropServices.In] ref OQN KN,
			int OA,
			int MA,
			[System.Runtime.InteropServices.In] ref EWN ItemData);
		
		/// <summary>
		/// Uses the same OD, KN and OA as the read and write calls, but no item data.
		/// </summary>
		[System.Runtime.InteropServices.DllImportAttribute("DAAPI.dll", EntryPoint = "CADeleteItem", ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
		public static extern int DeleteItem(
			nint OD,
			[System.Runtime.InteropServices.In] ref OQN KN,
			int OA);
		
		/// <summary>
		/// WriteField and DeleteField below both pass a YWN by reference marked [In], along with
		/// the same OD, KN and OA.
		/// </summary>
		[System.Runtime.InteropServices.DllImportAttribute("DAAPI.dll", EntryPoint = "CAWriteField", ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
		public static extern int WriteField(
			nint OD,
			[System.Runtime.InteropServices.In] ref OQN KN,
			int OA,
			[System.Runtime.InteropServices.In] ref YWN FieldData);
		
		[System.Runtime.InteropServices.DllImportAttribute("DAAPI.dll", EntryPoint = "CADeleteField", ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
		public static extern int DeleteField(
			nint OD,
			[System.Runtime.InteropServices.In] ref OQN KN,
			int OA,
			[System.Runtime.InteropServices.In] ref YWN FieldData);

		/// <summary>
		/// The new name goes out as a null-terminated UTF-16 string (LPWStr) for the duration of
		/// the call; CreateFolder below takes the same three parameters.
		/// </summary>
		[System.Runtime.InteropServices.DllImportAttribute("DAAPI.dll", EntryPoint = "CARenameFolder", ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
		public static extern int RenameFolder(
			nint OD,
			[System.Runtime.InteropServices.In] ref OQN KN,
			[System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string _NewFolderName);

		
		[System.Runtime.InteropServices.DllImportAttribute("DAAPI.dll", EntryPoint = "CACreateFolder", ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
		public static extern int CreateFolder(
			nint OD,
			[System.Runtime.InteropServices.In] ref OQN KN,
			[System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string _NewFolderName);
		
		[System.Runtime.InteropServices.DllImportAttribute("DAAPI.dll", EntryPoint = "CADeleteFolder", ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
		public static extern int DeleteFolder(
			nint OD,
			[System.Runtime.InteropServices.In] ref OQN KN);

		/// <summary>
		/// Takes both handles, OD and SH, whereas the item and folder-edit calls take OD alone.
		/// </summary>
		[System.Runtime.InteropServices.DllImportAttribute("DAAPI.dll", EntryPoint = "CACommitOperations", ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
		public static extern int CommitOperations(
			nint OD,
			nint SH);

		[System.Runtime.InteropServices.DllImportAttribute("DAAPI.dll", EntryPoint = "CAEndOperation", ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
		public static extern int EndOperation(
			nint OD);
		
		/// <summary>
		/// CAFreeItemData has five shapes matching CAReadItem's: a raw nint or a CWN, UWN, FWN or
		/// EWN, all marked [In] here, with _RecordType passed beside the data.
		/// </summary>
		[System.Runtime.InteropServices.DllImportAttribute("DAAPI.dll", EntryPoint = "CAFreeItemData", ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
		public static extern int FreeItemData(
			nint OD,
			int _RecordType,
			nint ItemData);
		
		[System.Runtime.InteropServices.DllImportAttribute("DAAPI.dll", EntryPoint = "CAFreeItemData", ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
		public static extern int FreeItemData(
			nint OD,
			int _RecordType,
			[System.Runtime.InteropServices.In] ref CWN ItemData);
		
		[System.Runtime.InteropServices.DllImportAttribute("DAAPI.dll", EntryPoint = "CAFreeItemData", ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
		public static extern int FreeItemData(
			nint OD,
			int _RecordType,
			[System.Runtime.InteropServices.In] ref UWN ItemData);
		
		[System.Runtime.InteropServices.DllImportAttribute("DAAPI.dll", EntryPoint = "CAFreeItemData", ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
		public static extern int FreeItemData(
			nint OD,
			int _RecordType,
			[System.Runtime.InteropServices.In] ref FWN ItemData);
		
		[System.Runtime.InteropServices.DllImportAttribute("DAAPI.dll", EntryPoint = "CAFreeItemData", ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
		public static extern int FreeItemData(
			nint OD,
			int _RecordType,
			[System.Runtime.InteropServices.In] ref EWN ItemData);

		/// <summary>
		/// The delegate is turned into a native function pointer for this call. The caller must
		/// keep the delegate object referenced for as long as native code may call it, because that
		/// pointer does not stop it from being collected.
		/// </summary>
		[System.Runtime.InteropServices.DllImportAttribute("DAAPI.dll", EntryPoint = "CARegisterNotifyCallback", ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
		public static extern int RegisterNotifyCallback(
			nint SH,
			int _CallbackType,
			ChangeNotifyCallback _DlNotifyCallback);
		
		/// <summary>
		/// The same lifetime rule holds for the OperationProgressCallback delegate given here.
		/// </summary>
		[System.Runtime.InteropServices.DllImportAttribute("DAAPI.dll", EntryPoint = "CARegisterOperationCallback", ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
		public static extern int RegisterOperationCallback(
			nint SH,
			int _CallbackType,
			OperationProgressCallback _OperationCallback);
		#endregion
	}
}
