/*
 * Editor load runs this class's static initializer, creating a shared QGSettingsHelper in a public
 * static field.
 */
using UnityEditor;
using UnityEditor.Callbacks;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.SceneManagement;

namespace QGMiniGameCore
{
	[InitializeOnLoad]
	public class QGSettingsHelperInterface
	{
        public static QGSettingsHelper helper = new QGSettingsHelper();

	}
}
