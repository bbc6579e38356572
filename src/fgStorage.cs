/*
 * Holds four shared StorageUnit instances, named settings, statistics, persistent and temporary;
 * fgAudio and fgStats read and write through them.
 */
using UnityEngine;

public class fgStorage
{
	public static StorageUnit settings = new StorageUnit("settings",true);
	public static StorageUnit statistics = new StorageUnit("statistics",true);
	public static StorageUnit persistent = new StorageUnit("persistent",true);
	public static StorageUnit temporary = new StorageUnit("temporary",false);
}
