/*
 * Carries two callbacks for a package preview: download takes an int and buy takes a string.
 * Subclasses can set the protected fields, and the properties only read them.
 */
using System;
using DLC;
using DLC.Downloader;
using UnityEngine;

public class PreviewArgs
{
    protected Action<int> onDownloadPress;

    protected Action<string> onBuyPress;
           
    public PreviewArgs(Action<int> onDownloadPress, Action<string> onBuyPress)
    {
        this.onDownloadPress = onDownloadPress;
        this.onBuyPress = onBuyPress;
    }

    public Action<int> OnDownloadPress
    {
        get { return onDownloadPress; }
    }


    public Action<string> OnBuyPress
    {
        get { return onBuyPress; }
    }
}
