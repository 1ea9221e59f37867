/*
 * Wraps the Windows SetupAPI and configuration manager calls that list HID and USB devices, read
 * their registry properties, and disable, enable or reinstall them. Each enumeration opens a
 * device information list with InitializeDeviceList, walks it by index with SetupDiEnumDeviceInfo,
 * and turns each entry into a UsbInfoObject or USBInstanceInfoData through GetDeviceInfo and
 * GetUsbInstanceInfoData. A USBInstanceInfoData keeps the list handle and the device record it
 * came from, so BlockDevice, EnableDevice and EnableDeviceWithKnownService can act on it later.
 * Registry properties are read into fixed 260-byte buffers and decoded as UTF-16 text by small
 * decoder functions passed to GetDeviceProperty.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Intel.EVLEVIA.UsbBlocker.Common;
using Intel.EVLEVIA.UsbBlocker.Service.pinvoke;
using Intel.EVLEVIA.Utils;

namespace Intel.EVLEVIA.UsbBlocker.Service
{
	/// <summary>
	/// Exported through MEF under the IUsbPinvokeLayer contract, so consumers get this class by
	/// composition.
	/// </summary>
	[Export(typeof (IUsbPinvokeLayer))]
	public class UsbPinvokeLayer : IUsbPinvokeLayer
	{
		/// <summary>
		/// Directory of the assembly that holds this class, taken from its load location once at
		/// type initialization.
		/// </summary>
		internal static readonly string AssemblyFolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
		/// <summary>
		/// UTF-16 little-endian decoder shared by every routine that turns raw property bytes into
		/// strings.
		/// </summary>
		private static readonly UnicodeEncoding Encoding = new UnicodeEncoding();

		/// <summary>
		/// Device property key built from a format GUID and property id 30, in the shape the
		/// unified device property call expects.
		/// </summary>
		private static readonly NativeMethods.DEVPROPKEY DevpkeyDeviceAdrress = new NativeMethods.DEVPROPKEY
		                                                                        {
		                                                                        	fmtid =
		                                                                        		new Guid(0xa45c254e, 0xdf1c, 0x4efd, 0x80, 0x20, 0x67, 0xd1, 0x46, 0xa8, 0x50,
		                                                                        		         0xe0),
		                                                                        	pid = 30
		                                                                        };

		/// <summary>
		/// Releases a list handle from InitializeDeviceList, such as the DeviceInfoSet carried by a
		/// USBInstanceInfoData returned from FindDevice.
		/// </summary>
		public void DestroyList(IntPtr usbDev)
		{
			NativeMethods.SetupDiDestroyDeviceInfoList(usbDev);
		}

		/// <param name="deviceState">
		/// 1 - Enables the specified device
		/// 2 - Disables the specified device
		/// </param>
		private static bool ChangeDeviceState(IntPtr usbDev, object devInfoDataObject, int deviceState)
		{
			// The device record arrives as object so the public interface stays free of interop
			// types; a value of any other type makes this cast throw.
			var devInfoData = (NativeMethods.SP_DEVINFO_DATA) devInfoDataObject;
			var changeParams = new NativeMethods.SP_PROPCHANGE_PARAMS();
			changeParams.ClassInstallHeader.cbSize = Marshal.SizeOf(changeParams.ClassInstallHeader);
			changeParams.ClassInstallHeader.InstallFunction = WinConstants.DIF_PROPERTYCHANGE;
			changeParams.Scope = WinConstants.DICS_FLAG_GLOBAL;
			changeParams.HwProfile = 0;
			changeParams.StateChange = deviceState;
			// The change parameters are copied to unmanaged memory because the class install call
			// takes a raw pointer plus a byte size.
			var ptrToStruct = Marshal.AllocHGlobal(Marshal.SizeOf(changeParams));
			Marshal.StructureToPtr(changeParams, ptrToStruct, true);
			var setParams = NativeMethods.SetupDiSetClassInstallParams(usbDev, ref devInfoData, ptrToStruct,
			                                                           Marshal.SizeOf(typeof (NativeMethods.SP_PROPCHANGE_PARAMS)));
			// Only the outcome of SetupDiChangeState becomes the return value; the
			// install-parameter step runs first because the state change reads those parameters.
			return NativeMethods.SetupDiChangeState(usbDev, ref devInfoData);
		}

		public bool BlockDevice(IntPtr usbDev, object devInfoDataObject)
		{
			try
			{
				// Any exception, including a bad cast of the device record, is logged and reported
				// as false.
				return ChangeDeviceState(usbDev, devInfoDataObject, WinConstants.DICS_DISABLE);
			}
			catch (Exception ex)
			{
				EvleviaLogger.Instance.Verbose(ex);
				return false;
			}
		}

		public bool EnableDevice(IntPtr usbDev, object devInfoDataObject)
		{
			try
			{
				// The re-enumeration and the one-second pause below run whatever the state change
				// returned, and neither affects the returned value.
				var retVal = ChangeDeviceState(usbDev, devInfoDataObject, WinConstants.DICS_ENABLE);
				NativeMethods.CM_Reenumerate_DevNode((int) ((NativeMethods.SP_DEVINFO_DATA) devInfoDataObject).DevInst, 3);

				//Sleep after enabling to make sure grundge will not get the 'USB device attached' event
				Thread.Sleep(1000);

				return retVal;
			}
			catch (Exception exception)
			{
				EvleviaLogger.Instance.Verbose(exception);
				return false;
			}
		}

		/// <summary>
		/// Enables the device, then makes up to three attempts to install its drivers while it
		/// still does not report as enabled. Each attempt waits one second, so the worst case adds
		/// about three seconds to the one second EnableDevice already waits. The result reflects
		/// only the enable step, not whether driver installation succeeded.
		/// </summary>
		public bool EnableDeviceWithKnownService(USBInstanceInfoData deviceInstance)
		{
			try
			{
				var usbDev = deviceInstance.DeviceInfoSet;
				var devInfoDataObject = deviceInstance.DevInfoData;
				var retVal = EnableDevice(usbDev, devInfoDataObject);

				bool needReboot = false;

				for (int i = 0; i < 3; i++)
				{
					// Checked before each install attempt, so a device that comes up after
					// EnableDevice never reaches DiInstallDevice.
					if (UsbProcessing.IsDeviceEnabled(deviceInstance.usbInfoObject.Device.DeviceInstanceId))
						break;

					var devInfoData = (NativeMethods.SP_DEVINFO_DATA) devInfoDataObject;
					EvleviaLogger.Instance.Verbose(string.Format("Installing device drivers for device " + deviceInstance.usbInfoObject.Device.DeviceInstanceId, ""));
					NativeMethods.DiInstallDevice(IntPtr.Zero, usbDev, ref devInfoData, IntPtr.Zero, 0, ref needReboot);
					Thread.Sleep(1000);
				}

				return retVal;
			}
			catch (Exception exception)
			{
				EvleviaLogger.Instance.Verbose(exception);
				return false;
			}
		}

		/// <summary>
		/// If the HID pass finds the id but that entry yields no info object, for example a HID
		/// device whose description lacks "game", it returns null and the USB pass is tried next.
		/// </summary>
		public USBInstanceInfoData FindDevice(string deviceId)
		{
			//game first, quicker.
			return FindDevice(deviceId, true) ??
			       FindDevice(deviceId, false);
		}

		/// <summary>
		/// Looks for an exact case-insensitive instance id match in the HID list when game is true,
		/// otherwise in the USB list. The list is not destroyed here, because a match keeps the
		/// handle in its DeviceInfoSet.
		/// </summary>
		private USBInstanceInfoData FindDevice(string deviceId, bool game)
		{
			try
			{
				var deviceList = InitializeDeviceList(game);
				var devInfoData = new NativeMethods.SP_DEVINFO_DATA();
				devInfoData.cbSize = (uint) Marshal.SizeOf(devInfoData);
				uint deviceIndex = 0;
				while (NativeMethods.SetupDiEnumDeviceInfo(deviceList, deviceIndex, ref devInfoData))
				{
					try
					{
						int requiredSize;
						var deviceInstanceId = new StringBuilder(256);
						var returnVal = NativeMethods.SetupDiGetDeviceInstanceId(deviceList, ref devInfoData, deviceInstanceId,
						                                                         256,
						                                                         out requiredSize);
						// Entries whose id cannot be read within 256 characters are skipped, not
						// treated as failures.
						if (returnVal == false)
						{
							deviceIndex++;
							continue;
						}

						if (!deviceInstanceId.ToString().Equals(deviceId, StringComparison.InvariantCultureIgnoreCase))
						{
							deviceIndex++;
							continue;
						}

						USBInstanceInfoData usbInstanceInfoData = GetUsbInstanceInfoData(game, deviceList, devInfoData,
						                                                                 deviceInstanceId.ToString());

						return usbInstanceInfoData;
					}
					catch (Exception e)
					{
						// A failure while building one entry is logged and the scan moves on to
						// the next index.
						EvleviaLogger.Instance.Error(e);
						deviceIndex++;
					}
				}

				// If we've got here that means we haven't found it. Null will be returned.
				return null;
			}
			catch (Exception e)
			{
				EvleviaLogger.Instance.Error(e);
				return null;
			}
		}

		/// <summary>
		/// Returns the node's problem number when the has-problem status bit is set, and 0 when it
		/// is clear or the status query fails for any reason other than a missing devnode.
		/// </summary>
		private static uint GetDeviceProbNum(NativeMethods.SP_DEVINFO_DATA devInfoData)
		{
			uint status, probNum;
			var configRetVal = NativeMethods.CM_Get_DevNode_Status(out status, out probNum, devInfoData.DevInst, 0);
			if (configRetVal == WinConstants.CR_SUCCESS)
			{
				if ((status & (uint) WinConstants.DN_HAS_PROBLEM) == (uint) WinConstants.DN_HAS_PROBLEM)
				{
					return probNum;
				}
				return 0;
			}

			if (configRetVal == WinConstants.CR_NO_SUCH_DEVNODE)
			{
				//device is disconnected but the (uninstalled-ghost) device info persists
				return 13;
			}

			return 0;
		}

		private static bool IsDeviceIdUnique(IntPtr usbDev, NativeMethods.SP_DEVINFO_DATA devInfoData)
		{
			uint reqSize;
			const int propValueBufferSize = 260;
			var propertyBuffer = new byte[propValueBufferSize];
			uint propRegDataType;

			// The call's result is ignored; if it fails the buffer stays zeroed, capabilities
			// reads as 0, and the device counts as not unique.
			NativeMethods.SetupDiGetDeviceRegistryProperty(usbDev, ref devInfoData,
			                                               WinConstants.SPDRP_CAPABILITIES,
			                                               out propRegDataType,
			                                               propertyBuffer,
			                                               propValueBufferSize,
			                                               out reqSize);

			var capabilities = BitConverter.ToUInt32(propertyBuffer, 0);
			return (capabilities & WinConstants.CM_DEVCAP_UNIQUEID) == WinConstants.CM_DEVCAP_UNIQUEID;
		}

		/// <summary>
		/// Despite its name, this returns the first four bytes of the property value as an int, or
		/// -1 when the reported size is zero. The 512-byte unmanaged buffer is freed in the finally
		/// block on every path.
		/// </summary>
		private static int GetStringPropertyForDevice(IntPtr info, NativeMethods.SP_DEVINFO_DATA devdata, NativeMethods.DEVPROPKEY key)
		{
			uint proptype;
			uint requiredSize;
			var propertyValue = IntPtr.Zero;
			try
			{
				const uint propsize = 512;
				propertyValue = Marshal.AllocHGlobal((int) propsize);
				var b = NativeMethods.SetupDiGetDevicePropertyW(info, ref devdata, ref key, out proptype, propertyValue, propsize,
				                                                out requiredSize, 0);
				var propbuffer = new byte[requiredSize];
				if (requiredSize > 0)
				{
					Marshal.Copy(propertyValue, propbuffer, 0, (int) requiredSize);
					var lastwin32Err = Marshal.GetLastWin32Error();
					return BitConverter.ToInt32(propbuffer, 0);
				}

				return -1;
			}
			finally
			{
				if (propertyValue != IntPtr.Zero)
					Marshal.FreeHGlobal(propertyValue);
			}
		}

		/// <summary>
		/// Initializes usb device list and returns a handle to it.
		/// </summary>
		/// <param name="game">whether to initialize for game or for strorgae devices</param>
		/// <returns>handle to the device list</returns>
		public IntPtr InitializeDeviceList(bool game)
		{
			// Class name handed to SetupDiGetClassDevs: "HID" for game devices and "USB"
			// otherwise, combined with the all-classes flag.
			var classString = "USB";

			if (game)
				classString = "HID";

			var usbDev = NativeMethods.SetupDiGetClassDevs(IntPtr.Zero, classString, IntPtr.Zero,
			                                               WinConstants.DIGCF_ALLCLASSES);

			// A handle value of -1 means the list could not be created; comparing through ToInt64
			// works for both 32-bit and 64-bit pointer sizes.
			if (usbDev.ToInt64() == -1)
				throw new Exception("UsbPinvokeLayer.InitializeDeviceList error");
			return usbDev;
		}

		/// <summary>
		/// Builds info objects for present devices only, skipping entries with no live devnode and
		/// ids containing "ROOT". An exception on one device drops only that device, and a failure
		/// elsewhere returns the devices gathered so far. The list is destroyed only on the normal
		/// exit path.
		/// </summary>
		private List<UsbInfoObject> GetConnectedUsbDevices(bool game)
		{
			var usbList = new List<UsbInfoObject>();
			try
			{
				var usbDev = InitializeDeviceList(game);

				var devInfoData = new NativeMethods.SP_DEVINFO_DATA();
				devInfoData.cbSize = (uint) Marshal.SizeOf(devInfoData);
				uint deviceIndex = 0;
				while (NativeMethods.SetupDiEnumDeviceInfo(usbDev, deviceIndex, ref devInfoData))
				{
					uint status, probNum;
					var configRetVal = NativeMethods.CM_Get_DevNode_Status(out status, out probNum, devInfoData.DevInst, 0);
					if (configRetVal == WinConstants.CR_NO_SUCH_DEVNODE)
					{
						//device is disconnected
						deviceIndex++;
						continue;
					}

					try
					{
						int requiredSize;
						var deviceInstanceId = new StringBuilder(256);
						var returnVal = NativeMethods.SetupDiGetDeviceInstanceId(usbDev, ref devInfoData, deviceInstanceId,
						                                                         256,
						                                                         out requiredSize);
						if (returnVal == false)
						{
							deviceIndex++;
							continue;
						}

						if (deviceInstanceId.ToString().ToUpperInvariant().Contains("ROOT"))
						{
							deviceIndex++;
							continue;
						}

						var result = GetDeviceInfo(game, usbDev, devInfoData, deviceInstanceId.ToString());

						if (result != null)
							usbList.Add(result);
					}
					catch (Exception)
					{
					}

					// The record is reset with a fresh cbSize so no data from the previous device
					// carries over into the next enumeration call.
					devInfoData = new NativeMethods.SP_DEVINFO_DATA();
					devInfoData.cbSize = (uint) Marshal.SizeOf(devInfoData);
					deviceIndex++;
				}
				NativeMethods.SetupDiDestroyDeviceInfoList(usbDev);
				return usbList;
			}
			catch
			{
				return usbList;
			}
		}

		private static string GetDeviceName(byte[] buffer)
		{
			// Keeps the text before the first NUL, removing trailing characters from the
			// zero-filled part of the 260-byte buffer.
			var name = Regex.Split(Encoding.GetString(buffer), "\0")[0];
			return name;
		}

		/// <param name="gamingDevice">whether it's hid</param>
		/// <param name="usbDev">list pointer</param>
		/// <param name="devInfoData">device description structure</param>
		/// <param name="deviceInstanceId">deviceid</param>
		private static UsbInfoObject GetDeviceInfo(bool gamingDevice, IntPtr usbDev, NativeMethods.SP_DEVINFO_DATA devInfoData,
		                                           string deviceInstanceId)
		{
			// Class and service are decoded with the plain encoder, so their strings keep the
			// trailing NUL characters from the unused part of the buffer.
			var deviceDesc = GetDeviceProperty(usbDev, ref devInfoData, WinConstants.SPDRP_DEVICEDESC, GetDeviceName);
			var classID = GetDeviceProperty(usbDev, ref devInfoData, WinConstants.SPDRP_COMPATIBLEIDS, GetClassId);
			var deviceClass = GetDeviceProperty(usbDev, ref devInfoData, WinConstants.SPDRP_CLASS,
			                                   Encoding.GetString);
			var deviceService = GetDeviceProperty(usbDev, ref devInfoData, WinConstants.SPDRP_SERVICE, Encoding.GetString);

			string hardwareId = null;

			try
			{
				// A hardware id is read only for devices whose capabilities lack the unique-id
				// flag; a failure here leaves hardwareId null and does not stop the object from
				// being built.
				if (IsDeviceIdUnique(usbDev, devInfoData) == false)
				{
					hardwareId = GetHardwareId(usbDev, ref devInfoData);
				}
			}
			catch (Exception)
			{
				//ignore
			}


			UsbInfoObject result = null;
			if (gamingDevice)
			{
				// In game mode only descriptions containing "game" produce an object, always with
				// class id 5; any other HID device gives null.
				if (deviceDesc.ToLowerInvariant().Contains("game"))
				{
					result = new UsbInfoObject(deviceInstanceId, hardwareId, deviceDesc, 5,
					                           deviceClass, deviceService, true);
				}
			}
			else
			{
				result = new UsbInfoObject(deviceInstanceId, hardwareId, deviceDesc, (int) classID, deviceClass, deviceService, false);
			}

			return result;
		}

		/// <summary>
		/// USB-class devices come first in the list, followed by the game devices from the HID
		/// pass.
		/// </summary>
		public List<UsbInfoObject> GetConnectedUsbDevices()
		{
			var list = GetConnectedUsbDevices(false);

			list.AddRange(GetConnectedUsbDevices(true));

			return list;
		}

        public bool EnumUsbDevices()
        {
            try
            {
                int DevInst = 0;
                // Locates the root devnode (a null device id with the normal flag), then asks it
                // to re-enumerate asynchronously; true only when both calls return 0.
                int retCode = NativeMethods.CM_Locate_DevNodeA(ref DevInst, null, WinConstants.CM_LOCATE_DEVNODE_NORMAL);
                if (retCode == 0)
                {
                    retCode = NativeMethods.CM_Reenumerate_DevNode(DevInst, WinConstants.CM_REENUMERATE_ASYNCHRONOUS);
                }

                return retCode == 0;
            }
            catch (Exception exception)
            {
                EvleviaLogger.Instance.Verbose(exception);
                return false;
            }
        }

		/// <summary>
		/// Lazily yields one item per device, skipping unreadable ids and ids containing "ROOT". An
		/// item is null when GetDeviceInfo gives none, and one extra null always follows the last
		/// device. The list is destroyed only when the caller enumerates past the last device, and
		/// each yielded item still holds that handle.
		/// </summary>
		public IEnumerable<USBInstanceInfoData> ScanUsbDeviceList(bool game, bool connected)
		{
			var usbDev = InitializeDeviceList(game);
			var devInfoData = new NativeMethods.SP_DEVINFO_DATA();
			devInfoData.cbSize = (uint) Marshal.SizeOf(devInfoData);
			uint deviceIndex = 0;
			while (NativeMethods.SetupDiEnumDeviceInfo(usbDev, deviceIndex, ref devInfoData))
			{
				var deviceInstanceId = new StringBuilder(256);
				int requiredSize;
				var returnVal = NativeMethods.SetupDiGetDeviceInstanceId(usbDev, ref devInfoData, deviceInstanceId,
				                                                         256,
				                                                         out requiredSize);
				if (returnVal == false)
				{
					deviceIndex++;
					continue;
				}

				if (deviceInstanceId.ToString().ToUpperInvariant().Contains("ROOT"))
				{
					deviceIndex++;
					continue;
				}
				var usbInstanceInfoData = GetUsbInstanceInfoData(game, usbDev, devInfoData, deviceInstanceId.ToString());
				
				yield return usbInstanceInfoData;
				
				deviceIndex++;
				devInfoData = new NativeMethods.SP_DEVINFO_DATA();
				devInfoData.cbSize = (uint)Marshal.SizeOf(devInfoData);
			}

			NativeMethods.SetupDiDestroyDeviceInfoList(usbDev);

			yield return null;
		}

		private static USBInstanceInfoData GetUsbInstanceInfoData(bool game, IntPtr usbDev,
		                                                          NativeMethods.SP_DEVINFO_DATA devInfoData,
		                                                          string deviceInstanceId)
		{
			var usbInfoObject = GetDeviceInfo(game, usbDev, devInfoData, deviceInstanceId);

			if (usbInfoObject == null)
				return null;

			var usbInstance = new USBInstanceInfoData
			                  {
			                  	DevInfoData = devInfoData,
			                  	DeviceInfoSet = usbDev,
			                  	usbInfoObject = usbInfoObject
			                  };


			// A problem number of 13, set for a missing devnode, marks the device as disconnected;
			// Status keeps the raw problem number.
			var devProb = GetDeviceProbNum(devInfoData);

			usbInstance.Connected = (devProb != 13);
			usbInstance.Status = devProb;

			return usbInstance;
		}

		private static string GetHardwareId(IntPtr usbDev, ref NativeMethods.SP_DEVINFO_DATA devInfoData)
		{
			var hardwareId = GetDeviceProperty(usbDev, ref devInfoData,
			                                   WinConstants.SPDRP_HARDWAREID,
			                                   GetHardwareId);
			return hardwareId;
		}

		private static string GetHardwareId(byte[] buffer)
		{
			var device = Encoding.GetString(buffer);
			// Takes the second NUL-separated entry of the multi-string list, so "AAA\0BBB\0\0"
			// yields "BBB"; the zero-filled buffer tail ensures index 1 exists when only one entry
			// was written.
			device = Regex.Split(device, "\0")[1];
			return device;
		}

		/// <summary>
		/// Reads two hex digits after "CLASS_" in the compatible ids, so
		/// "USB\Class_08&amp;SubClass_06" gives 8. The marker must appear after position 0; a
		/// missing marker gives 0, and a parse failure is logged and also gives 0.
		/// </summary>
		private static uint GetClassId(byte[] classId)
		{
			try
			{
				uint hway = 0;
				var guid = Encoding.GetString(classId);
				int index = guid.IndexOf("CLASS_", StringComparison.OrdinalIgnoreCase);
				if (index > 0)
				{
					var strWayNum = guid.Substring(index + "CLASS_".Length, 2);
					hway = (uint) int.Parse(strWayNum, NumberStyles.AllowHexSpecifier);
				}
				return hway;
			}
			catch (Exception exception)
			{
				EvleviaLogger.Instance.Verbose("Failed to get class id ");
				EvleviaLogger.Instance.Verbose(exception);
				return 0;
			}
		}

		private static T GetDeviceProperty<T>(IntPtr deviceInfoSet,
		                                      ref NativeMethods.SP_DEVINFO_DATA deviceInfoData,
		                                      uint deviceProperty,
		                                      Func<byte[], T> manipulationMethod)
		{
			// Reads a registry property into a fixed 260-byte zeroed buffer and hands it to the
			// decoder. The call's result, type and required size are not checked, so a longer
			// value is cut off and a failed read is decoded as all zeros.
			uint reqSize;
			const int propValueBufferSize = 260;
			var propertyBuffer = new byte[propValueBufferSize];
			uint propRegDataType;

			NativeMethods.SetupDiGetDeviceRegistryProperty(deviceInfoSet, ref deviceInfoData, deviceProperty, out propRegDataType,
			                                               propertyBuffer, propValueBufferSize, out reqSize);

			var val = manipulationMethod(propertyBuffer);
			return val;
		}
	}
}
