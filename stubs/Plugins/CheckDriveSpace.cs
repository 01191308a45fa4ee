// Stand-in for the native free-space plugin (CheckDriveSpace): the free space, in bytes, of the drive
// that holds the given folder, from System.IO.DriveInfo.
using System.IO;

public static class CheckDriveSpace
{
	public static long getAvailableSpaceInBytes(string path)
	{
		return new DriveInfo(Path.GetFullPath(path)).AvailableFreeSpace;
	}
}
