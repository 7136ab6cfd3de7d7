/*
 * Holds at most one error and exposes it as a zero- or one-element Errors sequence. Add replaces
 * whatever is held, Remove clears it only for the same instance, and Clear empties it. Each change
 * happens under lock(this). ErrorsChanged is raised after the lock is released, and only when the
 * held error actually changed. Null arguments are ignored.
 */
using System;
using System.Collections.Generic;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models.Utilities
{
  /// <summary>
  /// 単一のエラー情報を格納するためのエラーバック
  /// </summary>
  internal class SingleErrorBag : IErrorBag, IErrorBagEditor
  {
    #region Contructor and Destructor
    /// <summary>
    /// Initializes a new instance of the SingleErrorBag.
    /// </summary>
    public SingleErrorBag()
    {
    }
    #endregion

    #region IErrorBag member
    /// <summary>
    /// エラーコレクションを取得します。
    /// </summary>
    public IEnumerable<IError> Errors 
    {
      get
      {
        if ( this.Error == null ) 
        {
          // Each read builds a new array, so an enumeration in progress is not affected by later
          // changes.
          return new IError[0];
        }
        return new IError[] { this.Error };
      }
    }

    /// <summary>
    /// Occurs when エラーコレクションが変更されました。
    /// </summary>
    public event EventHandler ErrorsChanged;
    #endregion

    #region IErrorBagEditor members
    /// <summary>
    /// エラーを追加します。
    /// </summary>
    /// <param name="error">エラー</param>
    public void Add( IError error )
    {
      if ( error == null )
      {
        return;
      }

      bool updated = false;
      lock ( this )
      {
        // This is a reference comparison. Adding the held instance again raises no event, while a
        // different error silently replaces the old one.
        if ( this.Error != error )
        {
          this.Error = error;
          updated = true;
        }
      }

      if ( updated )
      {
        this.ErrorsChanged?.Invoke( this, EventArgs.Empty );
      }
    }

    /// <summary>
    /// エラーを取り除きます。
    /// </summary>
    /// <param name="error">エラー</param>
    /// <returns>取り除いた場合は真を返します。</returns>
    public bool Remove( IError error )
    {
      if ( error == null )
      {
        return false;
      }

      bool updated = false;
      lock ( this )
      {
        // Only the identical instance is removed. A different object describing the same error
        // leaves the bag unchanged.
        if ( error == this.Error )
        {
          this.Error = null;
          updated = true;
        }
      }

      if ( updated )
      {
        this.ErrorsChanged?.Invoke( this, EventArgs.Empty );
      }

      // False for null, for a different instance, or when the bag is empty.
      return updated;
    }

    /// <summary>
    /// エラーをクリアします。
    /// </summary>
    public void Clear()
    {
      bool updated = false;
      lock ( this )
      {
        if ( this.Error != null )
        {
          this.Error = null;
          updated = true;
        }
      }

      if ( updated )
      {
        this.ErrorsChanged?.Invoke( this, EventArgs.Empty );
      }
    }
    #endregion

    /// <summary>
    /// エラー情報を取得または設定します。
    /// </summary>
    private IError Error { get; set; }
  }
}
