/*
 * Describes a mobile device as one disposable entry point to its channel, properties, file and
 * folder stores, an image, applications, and services such as transfers, synchronization, modules
 * and devices.
 */
using System;
using System.Drawing;

namespace A
{

	public interface IMobileDevice:IDisposable
	{
		RUQ Channel{get;}
		KMP Properties{get;}
		OXP FileStore{get;}
		VXP FolderStore{get;}
		Bitmap GetImage();
		AAP Applications{get;}
		NTP Network{get;}
		bool IsConnected{get;}
		MTP Media{get;}
		TMP Tasks{get;}
		WRP Registry{get;}
		ITransferService Transfers{get;}
		XAP Calendar{get;}
		BAP Contacts{get;}
		UJP Modules{get;}
		IDeviceService DeviceService{get;}
		SNP Settings{get;}
		ISyncService Synchronization{get;}
		SIP Security{get;}
	}
};
