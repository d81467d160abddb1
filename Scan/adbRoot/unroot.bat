adb unroot
