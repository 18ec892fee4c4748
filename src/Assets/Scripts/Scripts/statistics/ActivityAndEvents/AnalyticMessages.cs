/*
 * Analytics hook for opening an interactive building; its body is empty.
 */
using UnityEngine;

public class AnalyticMessages {
	public static void OpenInteractiveBulding (string str) {
        
	}
}
