/*
 * Reads the device's Android API level by fetching the static int SDK_INT of
 * android.os.Build.VERSION through JNI.
 */
using UnityEngine;
using System;

public class AndroidVersion {
	public static int GetSDKLevel(){
		IntPtr clazz = AndroidJNI.FindClass("android/os/Build$VERSION");
		IntPtr fieldID = AndroidJNI.GetStaticFieldID(clazz, "SDK_INT", "I");
		
		return AndroidJNI.GetStaticIntField(clazz, fieldID);
	}
}
