/*
 * At Awake, writes the app version from AppVersionSaver into the attached UILabel; any exception
 * is printed and leaves the label text unchanged.
 */
using System;
using Assets.Scripts.Shared;
using UnityEngine;

public class AppVersionLabel : MonoBehaviour
{
    void Awake()
    {
        try
        {
            GetComponent<UILabel>().text = AppVersionSaver.AppSettings.Version;
        }
        catch (Exception e)
        {
            Console.WriteLine(e);
        }
    }
}
