/*
 * Holds property names for one owner and later reports each distinct name once through a single
 * PropertyChangedEventHandler. AddPropertyChange fills the ListDictionary. FireAccumulatedChanges
 * reports the names and clears them. Dispose reports whatever is still held, then drops the owner
 * and handler references.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.CompilerServices;

[DefaultMember("Item")]
internal class PropertyChangesCollector : ListDictionary, IDisposable
{
    private object _propertyOwner;
    private PropertyChangedEventHandler _callbacks;

    internal PropertyChangesCollector(object propertyOwner, PropertyChangedEventHandler callbacks)
    {
        this._propertyOwner = propertyOwner;
        this._callbacks = callbacks;
    }

    private void FireRemainingChangesAndRelease()
    {
        foreach (DictionaryEntry entry in this)
        {
            // Unlike FireAccumulatedChanges, handler exceptions are not caught here, and the
            // entries are not cleared.
            this._callbacks(this._propertyOwner, new PropertyChangedEventArgs((string) entry.Key));
        }
        this._propertyOwner = null;
        this._callbacks = null;
    }

    internal void AddPropertyChange(string propertyName)
    {
        if (string.IsNullOrEmpty(propertyName))
        {
            throw new ArgumentException("propertyName");
        }
        // Names are stored as keys with null values, so adding "Zoom" twice still gives one
        // notification.
        if (!base.Contains(propertyName))
        {
            base.Add(propertyName, null);
        }
    }

    protected virtual void Dispose(bool disposing)
    {
        if (disposing)
        {
            this.FireRemainingChangesAndRelease();
        }
    }

    public void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
        GC.KeepAlive(this);
    }

    internal void FireAccumulatedChanges()
    {
        foreach (DictionaryEntry entry in this)
        {
            // Each call is isolated, so a handler that throws for one name does not stop the
            // remaining names from being reported.
            try
            {
                this._callbacks(this._propertyOwner, new PropertyChangedEventArgs((string) entry.Key));
            }
            catch (Exception)
            {
            }
        }
        this.Clear();
    }
}
