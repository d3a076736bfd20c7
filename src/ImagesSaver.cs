/*
 * Prepares local content on the startup scene, then opens the menu. Once the Android permission
 * request returns, it parses the bundled starting-package config. It then copies prepackaged
 * picture and background files to their destination paths and registers each item with Content.
 * The full copy runs only when the stored package version is outdated or Content is empty. On both
 * paths startGame then recopies registered but unavailable bundled items, saves content state,
 * waits and loads the menu scene. Each copy is a nested coroutine, so one file finishes before the
 * next starts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;

using Assets.Scripts.Shared;
using DLC;
using DLC.Marshalling;
using Game.UI;
using Utils;

public class ImagesSaver : MonoBehaviour
{
	private LoadingView loadingView;
	[SerializeField] private int packagesVersion;
	private Content precompiledContent = new Content();

	private void Awake()
	{
		loadingView = FindObjectOfType<LoadingView>();
		loadingView.Init();
		DLC.Localization.SmartLocalizationManager.ChangeSystemLanguage();
	}

	private void Start()
	{
		// Both callbacks are prepareForStartGame, so startup continues whatever the permission
		// outcome.
		PermissionListener.RequestAndroidPermission(
			PermissionListener.ANDROID_PERMISSION_TYPES.STARTING_PERMISSIONS,
			prepareForStartGame,
			prepareForStartGame
			);
	}

	private void prepareForStartGame()
	{
		AppRunsCounter.CounterRunApps++;
		
		ContentLoader.Init();
		
		TextAsset startingPackages = Resources.Load<TextAsset>(URLManager.StartingSetsConfigPath);
		// precompiledContent keeps the bundled catalogue; verifyContent later uses it to decide
		// what can be restored from local files.
		precompiledContent = ContentStoreParser.Parse(startingPackages.text, precompiledContent);

		if (!SettingsManager.isPackagesInActualState(packagesVersion) || Content.IsEmpty)
		{
			StartCoroutine(copyFiles()); 
		}
		else
		{
			StartCoroutine(startGame());
		}
	}

	private IEnumerator copyFiles()
	{
		foreach (PictureSet pictureSet in precompiledContent.PictureSets.Values)
		{
			yield return StartCoroutine(copyPrepackagedPictureSet(pictureSet));
			
			// A set is marked available and registered only after all of its files are copied.
			pictureSet.Status = PictureSetStatus.AVAILABLE;
			Content.AddPrepackagedPictureSet(pictureSet);
		}

		foreach (DLC.Background background in precompiledContent.GameBackgrounds.Values)
		{
			yield return StartCoroutine(copyPrepackagedBackgroundSet(background));
			
			Content.AddBackground(background);
		}

		Content.precompiledStoreSectionStorage = precompiledContent.StoreSections.Values.ToList();
		foreach (StoreSection section in precompiledContent.StoreSections.Values)
		{
			Content.AddSection(section);
		}
		
		yield return StartCoroutine(startGame());
	}

	private IEnumerator copyPrepackagedPictureSet(PictureSet pictureSet)
	{
		foreach (Picture picture in pictureSet.Pictures)
		{
			// The third argument picks the path, false for the source and true for the
			// destination; the second selects one of two files per picture.
			yield return StartCoroutine(
				copyFileContents(
					URLManager.GetPrepackagedPicturePath(picture, true, false), 
					URLManager.GetPrepackagedPicturePath(picture, true, true)
				)
			);
			yield return StartCoroutine(
				copyFileContents(
					URLManager.GetPrepackagedPicturePath(picture, false, false), 
					URLManager.GetPrepackagedPicturePath(picture, false, true)
				)
			);
		}

		yield return null;
	}

	IEnumerator copyFileContents(string from, string to)
	{
		// An existing destination is left untouched, so repeated runs copy only missing files.
		if (File.Exists(to))
		{
			yield break;
		}
		
		createDirectory(Path.GetDirectoryName(to));
		
		using (WWW www = new WWW(from))
		{
			// Waits for the read to finish before writing its bytes and setting the no-backup flag
			// on the new file.
			yield return www;
			
			File.WriteAllBytes(to, www.bytes);
			FileUtils.SetNoBackupFlag(to);
		}
	}

	private IEnumerator verifyContent()
	{
		foreach (PictureSet pictureSet in Content.Regular.Values)
		{
			pictureSet.UpdateStatus();
			// Only sets present in the bundle are restored; others stay unavailable.
			if (pictureSet.Status != PictureSetStatus.AVAILABLE 
			    && precompiledContent.PictureSets.ContainsKey(pictureSet.Alias))
			{
			    yield return StartCoroutine(copyPrepackagedPictureSet(pictureSet));
			}
		}

		foreach (DLC.Background background in Content.Backgrounds.Values)
		{
			if (!background.isBackgroundAvailable 
			    && precompiledContent.GameBackgrounds.ContainsKey(background.Name))
			{
				yield return StartCoroutine(copyPrepackagedBackgroundSet(background));
			}
		}

		yield return null;
	}
	
	private IEnumerator copyPrepackagedBackgroundSet(DLC.Background background)
	{
		yield return StartCoroutine(
			copyFileContents(
				URLManager.GetPrepackagedBackgroundPath(background, true, false), 
				URLManager.GetPrepackagedBackgroundPath(background, true, true)
			)
		);
		yield return StartCoroutine(
			copyFileContents(
				URLManager.GetPrepackagedBackgroundPath(background, false, false), 
				URLManager.GetPrepackagedBackgroundPath(background, false, true)
			)
		);
		yield return null;
	}
	
	private IEnumerator startGame()
	{
		// Verification runs on both startup paths, so registered but unavailable bundled items are
		// recopied before content is saved and the menu loads.
		yield return StartCoroutine(verifyContent());
		
		ContentLoader.Save();
		
		yield return new WaitForSeconds(1.5f);
		
		SceneManager.LoadSceneAsync("menu");
	}

	private void createDirectory(string path)
	{
		if (!Directory.Exists(path))
		{
			Directory.CreateDirectory(path);
		}
	}
}
