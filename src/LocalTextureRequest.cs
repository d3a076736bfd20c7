/*
 * Tracks one image load for a path and hands the result to every target widget and author waiting
 * on it. A request starts with one author and one widget, and Merge adds more for the same path
 * without duplicates. Reading PrefixedPath picks the source once: a URL as given, a file already
 * in the local cache, or the remote URL, in which case the downloaded bytes are later written into
 * the cache. OnCompleted then puts the texture on all widgets, tells each author, and drops null
 * authors.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using DLC;

public class LocalTextureRequest
  {
    private bool needSaveTexture;
    private string _path = string.Empty;
    private List<UITexture> _victims;
    private Color32 _color = Color.white;
    private List<IHaveTexture> _authors;
    private string _prefixedPath = string.Empty;
    public int Retries;

    public LocalTextureRequest(IHaveTexture author, string path, UITexture victim)
    {
      this._authors = new List<IHaveTexture>()
      {
        author
      };
      this._victims = new List<UITexture>()
      {
        victim
      };
      this._path = path;
    }

    public LocalTextureRequest(IHaveTexture author, string path, UITexture victim, bool hidden, Color32 color)
      : this(author, path, victim)
    {
      this._color = color;
      // When hidden, each widget is made fully transparent until OnCompleted sets its colour to
      // _color.
      if (!hidden)
        return;
      foreach (UITexture widget in this._victims)
      {
        try
        {
          widget.color = Color.clear;
        }
        catch
        {
        }
      }
    }

    public string Path
    {
      get
      {
        return this._path;
      }
    }

    public string PrefixedPath
    {
      get
      {
        // The result is cached after the first read. This read is also what sets needSaveTexture,
        // so it has to happen before OnCompleted for a downloaded image to be saved.
        if (string.IsNullOrEmpty(this._prefixedPath))
          this._prefixedPath = this.FinalPath;
        return this._prefixedPath;
      }
    }

    private string UrlPath
    {
      get
      {
        return URLManager.AddPrefix(this._path);
      }
    }

    private string LocalPath
    {
      get
      {
        return FileUtils.CombinePath(Location.Local, this._path);
      }
    }

    private void saveImageToLocal(byte[] bytes)
    {
      if (!FileUtils.IsURL(this.PrefixedPath) || !this.needSaveTexture)
        return;
      // Only the folder named by the first path segment is created, e.g. "animals/cat.jpg" gives
      // Location.Local/animals.
      string str = FileUtils.CombinePath(Location.Local, this._path.Split('/')[0]);
      if (!Directory.Exists(str))
        Directory.CreateDirectory(str);
      File.WriteAllBytes(this.LocalPath, bytes);
    }

    private string FinalPath
    {
      get
      {
        // Order matters: full URLs pass through, paths already under Location.Local become file
        // URLs, and a cached copy wins over the network. Only the last case marks the texture for
        // saving.
        if (FileUtils.IsURL(this._path))
          return this._path;
        if (this._path.Contains(Location.Local))
          return "file:///" + this._path;
        string str = FileUtils.CombinePath(Location.Local, this._path);
        if (File.Exists(str))
          return "file:///" + str;
        this.needSaveTexture = true;
        return URLManager.AddPrefix(this._path);
      }
    }

    public void Merge(IHaveTexture author, UITexture victim)
    {
      if (!this._victims.Contains(victim))
        this._victims.Add(victim);
      if (this._authors.Contains(author))
        return;
      this._authors.Add(author);
    }

    public void Merge(IHaveTexture author, UITexture victim, bool hidden)
    {
      this.Merge(author, victim);
      if (!hidden)
        return;
      victim.color = Color.clear;
    }

    public void OnCompleted(WWW www)
    {
      Debug.Log("OnCompleted");
      List<IHaveTexture> nullAuthors = new List<IHaveTexture>();
      if (this.needSaveTexture)
        this.saveImageToLocal(www.bytes);
      foreach (UITexture uiTexture in this._victims)
      {
        // The Unity null check also skips widgets destroyed since they were merged.
        if ((Object) uiTexture != (Object) null)
        {
          uiTexture.mainTexture = www.textureNonReadable;
          uiTexture.color = this._color;
        }
      }
      foreach (IHaveTexture author in this._authors)
      {
        if (author != null && this._victims != null)
        {
          author.LocalTextureLoaded(this._victims);
        }
        else
        {
          nullAuthors.Add(author);
        }
      }
      // Null authors are removed after the loop, since removing from _authors inside the foreach
      // would throw.
      while (nullAuthors.Count > 0)
      {
        this._authors.Remove(nullAuthors[0]);
        nullAuthors.Remove(nullAuthors[0]);
      }
    }

    public void Dispose()
    {
      this._authors.Clear();
      this._victims.Clear();
    }

    public override string ToString()
    {
      return "LocalTextureRequest " + this._path;
    }
  }
