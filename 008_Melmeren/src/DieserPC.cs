/*
 * Reads identifying and descriptive facts about the local machine: an IP address from the DNS host
 * entry, the user domain through the WScript.Network COM object, a MAC address from the network
 * interfaces, and serial numbers and board data from WMI classes. Most members catch exceptions
 * and return an empty string or false instead of throwing, while IP throws when no address of the
 * wanted family exists. The nested Motherboard class issues a fresh WMI query on every property
 * read and uses only the first returned instance. A final flag reports whether 256-bit vectors can
 * hold four doubles with hardware acceleration.
 */
using System;
using System.Management;
using System.Numerics;
using System.Runtime.InteropServices;
using System.Runtime.Intrinsics;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Security.Cryptography;



namespace Melmeren;
#nullable enable

public static class DieserPC
{
	#region Objekteigenschaften

	/// <summary>
	/// The preferred position counts over the whole AddressList, not only over addresses of the
	/// wanted family. For example, with [IPv6, v4a, v4b] and InterNetwork, position 2 gives v4b,
	/// while position 0 points at the IPv6 entry, matches nothing, and the method falls back to
	/// v4a.
	/// </summary>
	public static IPAddress IP([Optional, DefaultParameterValue(-1)] Index vorzugsstelle,
		AddressFamily family = AddressFamily.InterNetwork)
	{
		var host = Dns.GetHostEntry(Dns.GetHostName());
		// A position that Ungueltig rejects for the list length is replaced by
		// Index.DefaultUngueltig(). The loop then decides with Ungueltig() instead of comparing
		// positions.
		if (vorzugsstelle.IsValid() && vorzugsstelle.Ungueltig(host.AddressList.Length))
			vorzugsstelle = Index.DefaultUngueltig();

		IPAddress? notFoundReturn = null;
		for (int i = 0; i < host.AddressList.Length; ++i)
		{
			IPAddress address = host.AddressList[i];
			if (address.AddressFamily == family)
			{
				// Only the first address of the right family is kept, as the fallback when the
				// preferred position never matches.
				notFoundReturn ??= address;
				if (vorzugsstelle.Ungueltig() || (Index)i == vorzugsstelle) return address;
			}
		}
		// This throws only when the host has no address of the requested family at all.
		return notFoundReturn ?? throw new Exception($"{nameof(DieserPC.IP)}: No {family} network adapters in the system!");
	}


	/// <summary>
	/// Binds late to the COM object through dynamic. On success ex is null; on any failure it holds
	/// the exception and the result is "".
	/// </summary>
	public static string Domainname(out Exception ex)
	{
		try
		{
			dynamic shell = Activator.CreateInstance(Type.GetTypeFromProgID("WScript.Network")!)!;
			ex = null!;
			return shell.UserDomain;
		}
		catch (Exception e) { ex = e; } return "";
	}


	/// <summary>
	/// Returns the property of the first WMI instance whose wmiMustBeTrue property prints as
	/// "True". An instance whose property read throws is skipped, and the search goes on. The
	/// result is "" when nothing qualifies.
	/// </summary>
	public static string HardwareIdentifier(string wmiClass, string wmiProperty, string wmiMustBeTrue)
	{
		string result = string.Empty;
		ManagementClass mc = new ManagementClass(wmiClass);
		ManagementObjectCollection moc = mc.GetInstances();
		foreach (ManagementObject mo in moc)
		{
			// The condition property is read outside the try, so an exception from it reaches the
			// caller.
			if ((mo[wmiMustBeTrue].ToString() == "True") && (result == string.Empty))
			{
				try
				{
					result = mo[wmiProperty].ToString()!;
					break;
				}
				catch { }
			}
		}
		return result;
	}

	/// <summary>
	/// Returns the property of the first instance that can be read without an exception, or "" when
	/// there are no instances.
	/// </summary>
	public static string HardwareIdentifier(string wmiClass, string wmiProperty)
	{
		string result = string.Empty;
		ManagementClass mc = new ManagementClass(wmiClass);
		ManagementObjectCollection moc = mc.GetInstances();
		foreach (ManagementObject mo in moc)
		{
			if (result == string.Empty)
			{
				try
				{
					result = mo[wmiProperty].ToString()!;
					break;
				}
				catch { }
			}
		}
		return result;
	}


	public static string MACadresse(bool getErsteNichtleereAddrUnbedingt = false)
	{ return MACadresse(getErsteNichtleereAddrUnbedingt, out Exception _); }

	/// <summary>
	/// With the flag set, returns the first interface whose physical address string is non-empty,
	/// whatever its status. Otherwise it returns the first interface that is Up, even if that
	/// address is empty. Errors land in excep and give "".
	/// </summary>
	public static string MACadresse(bool getErsteNichtleereAddrUnbedingt, out Exception excep)
	{
		excep = null!;
		try
		{
			NetworkInterface[] nics = NetworkInterface.GetAllNetworkInterfaces();

			if (getErsteNichtleereAddrUnbedingt)
				foreach (NetworkInterface n in nics)
				{
					if (!string.IsNullOrEmpty(n.GetPhysicalAddress().ToString().Identity(out string _out)))
						return _out;
				}

			// This loop also runs when the flag was set but every address was empty.
			foreach (NetworkInterface n in nics)
			{
				if (n.OperationalStatus == OperationalStatus.Up)
				{
					return n.GetPhysicalAddress().ToString();
				}
			}
		}
		catch (Exception e)
		{ excep = e; }
		return string.Empty;
	}
	[NichtGetestet("Nachtest nötig")]
	internal static string PhysicalAddr()
	{
		// A WMI route to a MAC address, taken from the first adapter configuration whose IPEnabled
		// prints as "True".
		string result = HardwareIdentifier("Win32_NetworkAdapterConfiguration", "MACAddress", "IPEnabled");
		return result;
	}


	/// <summary>
	/// Uses only the first Win32_BIOS instance. A missing instance or any exception, including a
	/// null Value, yields "".
	/// </summary>
	public static string BIOSserialNumber
	{
		get
		{
			try
			{
				ManagementClass mbsList = new ManagementClass("Win32_BIOS");
				foreach (ManagementObject mbo in mbsList.GetInstances())
				{
					return mbo.Properties["SerialNumber"].Value.ToString()!;
				}
				return string.Empty;
			}
			catch
			{
				return string.Empty;
			}
		}
	}

	public static string ProcessorId
	{
		get
		{
			try
			{
				ManagementClass mc = new ManagementClass("Win32_Processor");
				ManagementObjectCollection moc = mc.GetInstances();
				foreach (ManagementObject mo in moc)
				{
					return mo.Properties["ProcessorId"].Value.ToString()!;
				}
				return string.Empty;
			}
			catch
			{
				return string.Empty;
			}
		}
	}


	/// <summary>
	/// Takes the serial of the first Win32_PhysicalMedia instance only.
	/// </summary>
	public static string HardDiskSerialNumber
	{
		get
		{
			try
			{
				ManagementClass mangnmt = new ManagementClass("Win32_PhysicalMedia");
				ManagementObjectCollection mcol = mangnmt.GetInstances();

				foreach (ManagementObject strt in mcol)
				{
					return strt.Properties["SerialNumber"].Value.ToString()!;
				}
				return string.Empty;
			}
			catch
			{
				return string.Empty;
			}
		}
	}

	#endregion


	#region Motherboard-Inforamationen


	/// <summary>
	/// Baseboard properties come from Win32_BaseBoard; device properties come from
	/// Win32_MotherboardDevice. Nothing is cached, so every read repeats its query.
	/// </summary>
	public static class Motherboard
	{
		/// <summary>
		/// Each access builds a new searcher, so each property getter runs an independent query.
		/// </summary>
		static ManagementObjectSearcher BaseboardSearcher
		{
			get
			{
				return new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_BaseBoard");
			}
		}
		static ManagementObjectSearcher MotherboardSearcher
		{
			get
			{
				return new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_MotherboardDevice");
			}
		}

		public static string Availability
		{
			get
			{
				try
				{
					foreach (ManagementObject obj in MotherboardSearcher.Get())
					{
						// The numeric code is parsed and translated by GetAvailability. A null or
						// non-numeric value falls into the catch and gives "".
						return GetAvailability(int.Parse(obj["Availability"].ToString()!));
					}
					return string.Empty;
				}
				catch { return string.Empty; }
			}
		}

		public static bool HostingBoard
		{
			get
			{
				try
				{
					foreach (ManagementObject obj in BaseboardSearcher.Get())
					{
						// Only the first instance decides. No instances or any exception gives
						// false.
						if (obj["HostingBoard"].ToString() == "True") { return true; }
						else { return false; }
					}
					return false;
				}
				catch { return false; }
			}
		}


		public static string InstallDate
		{
			get
			{
				try
				{
					foreach (ManagementObject obj in BaseboardSearcher.Get())
					{
						// The raw WMI timestamp is reformatted by ConvertToDateTime. A null value
						// or a short string throws and ends as "".
						return ConvertToDateTime(obj["InstallDate"].ToString()!);
					}
					return string.Empty;
				}
				catch { return string.Empty; }
			}
		}


		public static string Manufacturer
		{
			get
			{
				try
				{
					foreach (ManagementObject obj in BaseboardSearcher.Get())
					{
						return obj["Manufacturer"].ToString()!;
					}
					return string.Empty;
				}
				catch { return string.Empty; }
			}
		}


		public static string Model
		{
			get
			{
				try
				{
					foreach (ManagementObject obj in BaseboardSearcher.Get())
					{
						return obj["Model"].ToString()!;
					}
					return string.Empty;
				}
				catch { return string.Empty; }
			}
		}
		public static string PartNumber
		{
			get
			{
				try
				{
					foreach (ManagementObject obj in BaseboardSearcher.Get())
					{
						return obj["PartNumber"].ToString()!;
					}
					return string.Empty;
				}
				catch { return string.Empty; }
			}
		}
		public static string PNPDeviceID
		{
			get
			{
				try
				{
					foreach (ManagementObject obj in MotherboardSearcher.Get())
					{
						return obj["PNPDeviceID"].ToString()!;
					}
					return string.Empty;
				}
				catch { return string.Empty; }
			}
		}
		public static string PrimaryBusType
		{
			get
			{
				try
				{
					foreach (ManagementObject obj in MotherboardSearcher.Get())
					{
						return obj["PrimaryBusType"].ToString()!;
					}
					return string.Empty;
				}
				catch { return string.Empty; }
			}
		}

		public static string Product
		{
			get
			{
				try
				{
					foreach (ManagementObject obj in BaseboardSearcher.Get())
					{
						return obj["Product"].ToString()!;
					}
					return string.Empty;
				}
				catch { return string.Empty; }
			}
		}

		public static bool Removable
		{
			get
			{
				try
				{
					foreach (ManagementObject obj in BaseboardSearcher.Get())
					{
						if (obj["Removable"].ToString() == "True") { return true; }
						else { return false; }
					}
					return false;
				}
				catch { return false; }
			}
		}


		public static bool Replaceable
		{
			get
			{
				try
				{
					foreach (ManagementObject obj in BaseboardSearcher.Get())
					{
						if (obj["Replaceable"].ToString() == "True") { return true; }
						else { return false; }
					}
					return false;
				}
				catch { return false; }
			}
		}
		public static string RevisionNumber
		{
			get
			{
				try
				{
					foreach (ManagementObject obj in MotherboardSearcher.Get())
					{
						return obj["RevisionNumber"].ToString()!;
					}
					return string.Empty;
				}
				catch { return string.Empty; }
			}
		}

		public static string SecondaryBusType
		{
			get
			{
				try
				{
					foreach (ManagementObject obj in MotherboardSearcher.Get())
					{
						return obj["SecondaryBusType"].ToString()!;
					}
					return string.Empty;
				}
				catch { return string.Empty; }
			}
		}

		public static string SerialNumber
		{
			get
			{
				try
				{
					foreach (ManagementObject obj in BaseboardSearcher.Get())
					{
						return obj["SerialNumber"].ToString()!;
					}
					return string.Empty;
				}
				catch { return string.Empty; }
			}
		}

		public static string Status
		{
			get
			{
				try
				{
					foreach (ManagementObject obj in BaseboardSearcher.Get())
					{
						return obj["Status"].ToString()!;
					}
					return string.Empty;
				}
				catch { return string.Empty; }
			}
		}


		public static string SystemName
		{
			get
			{
				try
				{
					foreach (ManagementObject obj in MotherboardSearcher.Get())
					{
						return obj["SystemName"].ToString()!;
					}
					return string.Empty;
				}
				catch { return string.Empty; }
			}
		}

		public static string Version
		{
			get
			{
				try
				{
					foreach (ManagementObject obj in BaseboardSearcher.Get())
					{
						return obj["Version"].ToString()!;
					}
					return string.Empty;
				}
				catch { return string.Empty; }
			}
		}
		/// <summary>
		/// Codes 1 to 17 map to labels. Any other value, like code 2, maps to "Unknown".
		/// </summary>
		private static string GetAvailability(int availability)
		{
			string _result;
			switch (availability)
			{
				case 1: _result = "Other"; break;
				case 2: _result = "Unknown"; break;
				case 3: _result = "Running or Full Power"; break;
				case 4: _result = "Warning"; break;
				case 5: _result = "In Test"; break;
				case 6: _result = "Not Applicable"; break;
				case 7: _result = "Power Off"; break;
				case 8: _result = "Off Line"; break;
				case 9: _result = "Off Duty"; break;
				case 10: _result = "Degraded"; break;
				case 11: _result = "Not Installed"; break;
				case 12: _result = "Install Error"; break;
				case 13: _result = "Power Save - Unknown"; break;
				case 14: _result = "Power Save - Low Power Mode"; break;
				case 15: _result = "Power Save - Standby"; break;
				case 16: _result = "Power Cycle"; break;
				case 17: _result = "Power Save - Warning"; break;
				default: _result = "Unknown"; break;
			}
			return _result;
		}
		//Wandelt die laut WMI zurückgegebenes Datum in ein Lesbares Format um.
		private static string ConvertToDateTime(string unconvertedTime)
		{
			// Expects at least 14 leading digits in the fixed order year(4), month, day, hour,
			// minute, second. Anything after them is ignored.
			int year = int.Parse(unconvertedTime.Substring(0, 4));
			int month = int.Parse(unconvertedTime.Substring(4, 2));
			int day = int.Parse(unconvertedTime.Substring(6, 2));

			int hour = int.Parse(unconvertedTime.Substring(8, 2));
			int minute = int.Parse(unconvertedTime.Substring(10, 2));
			int second = int.Parse(unconvertedTime.Substring(12, 2));
			string midday = "AM";
			// Converts to a 12-hour clock: hour 0 stays 0 AM, 12 stays 12 PM, and 14 becomes 2 PM.
			// The result is day/month/year with no zero padding.
			if (hour >= 12) { if (hour > 12) hour -= 12; midday = "PM"; }
			return (day.ToString() + "/" + month.ToString() + "/" + year.ToString() + " "
				+ hour.ToString() + ":" + minute.ToString()
				+ ":" + second.ToString() + " " + midday);
		}
	}
	#endregion
	/// <summary>
	/// Is true only when Vector reports hardware acceleration and Vector256&lt;double&gt; holds at
	/// least four elements (256 bits / 64 bits = 4).
	/// </summary>
	internal static bool Vector256DoubleCanBe4D { get; } = Vector.IsHardwareAccelerated && Vector256<double>.Count > 3;
}
