using System;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using UnityEngine;

/// <summary>
/// Device facts (memory, disk, network address, version, picture storage), read from the machine
/// the game runs on. Figures are bytes.
/// </summary>
public static class DeviceMemory
{
	// Memory the OS can still give (MemAvailable of /proc/meminfo).
	public static long FreeMemory()
	{
		string line = File.ReadLines( "/proc/meminfo" ).First( l => l.StartsWith( "MemAvailable:" ) );
		// "MemAvailable:   12345678 kB"
		return long.Parse( line.Split( ' ', StringSplitOptions.RemoveEmptyEntries )[1] ) * 1024;
	}

	// Memory this process holds.
	public static long UseMemory()
	{
		return Environment.WorkingSet;
	}

	// Free space on the disk of the game's data folder.
	public static long FreeDisk()
	{
		return new DriveInfo( Application.persistentDataPath ).AvailableFreeSpace;
	}

	// The game's own build version, e.g. "1.0.0".
	public static string BundleVersion()
	{
		return typeof( DeviceMemory ).Assembly.GetName().Version.ToString( 3 );
	}

	// The first hardware address among the network interfaces, as "AA:BB:CC:DD:EE:FF".
	public static string MacAddress()
	{
		foreach( NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces() )
		{
			byte[] mac = nic.GetPhysicalAddress().GetAddressBytes();
			if( mac.Length == 6 && mac.Any( b => b != 0 ) )
			{
				return string.Join( ":", mac.Select( b => b.ToString( "X2" ) ) );
			}
		}
		return string.Empty;
	}

	// Where the user's pictures are kept (the device's shared storage).
	public static string StoragePath()
	{
		return Environment.GetFolderPath( Environment.SpecialFolder.MyPictures, Environment.SpecialFolderOption.DoNotVerify );
	}

	// On the device this tells the gallery about a new picture; this machine keeps no such index,
	// the file being in StoragePath is all there is to it.
	public static void StorageSave( string path )
	{
	}
}
