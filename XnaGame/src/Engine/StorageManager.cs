/*
 * Drives the asynchronous choice of a storage device through the Guide and opens a save container
 * on it. RequestMemoryUnit clears the device and container and sets Requesting. Each Update then
 * opens the selector once the Guide is hidden, waits in WaitingOnResponse until the async result
 * completes, takes the device and calls OnMemoryUnitSelected on the game context. After that,
 * OpenStorageContainer opens a container named after the game's data file, and FilePath builds the
 * .sav path inside it. Errors are mostly swallowed and show up as a state of MemoryUnitNotValid or
 * as a null device.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.GamerServices;
using System.IO;
using Microsoft.Xna.Framework;
using System.Diagnostics;


namespace XnaGame.Engine
{
    public class StorageManager
    {

        /// <summary>
        /// NoRequest is the first member, so _storageState holds it until a request is made.
        /// </summary>
        public enum StorageState
        {
            NoRequest,
            Requesting,
            WaitingOnResponse,
            RequestEnded,
            Canceled,
            MemoryUnitNotValid,
        }
        

        protected bool ErrorLoadingData = false;

        public StorageState CurrentState { get { return _storageState; } }
        StorageState _storageState;

        protected bool _requestMemoryUnit = false;
        bool ShowStorageDialog = false;

        IAsyncResult AsyncResult;

     

        StorageDevice _storageDevice;
        protected StorageContainer _storageContainer;

        /// <summary>
        /// True once the storage device
        /// selector has completed
        /// </summary>
        bool IsDeviceSelectionComplete
        {
            get
            {
                // Stays false while no selector call has begun, because AsyncResult is then null.
                return (AsyncResult != null && AsyncResult.IsCompleted);
            }
        }

        public string FilePath
        {
            get
            {
                // Returns null until a container is open. Once one is, the path is the container's
                // path joined with the data file name plus ".sav".
                if (_storageContainer != null)
                {
                    return Path.Combine(
                                    _storageContainer.Path,
                                    XnaGame.DataFileName + ".sav");
                }

                return null;
            }
        }

        

        /// <summary>
        /// Checks IsConnected on each read, so a device that was chosen and later unplugged counts
        /// as invalid.
        /// </summary>
        public bool MemoryUnitValid { get { return _storageDevice != null && _storageDevice.IsConnected; } }

        private void ShowMemoryDialog()
        {

            // While the Guide is visible, or if the call throws, the state stays Requesting and
            // the next Update tries again.
            if (!Guide.IsVisible)
            {
                if (_storageState == StorageState.Requesting)
                {
                    // This is an asynchronous call that will
                    // allow the user to select the memory unit
                    //  that the player wants to save to
                    try
                    {
                        AsyncResult = Guide.BeginShowStorageDeviceSelector(null, null);
                        _storageState = StorageState.WaitingOnResponse;
                    }
                    catch
                    {
                      

                    }
                }
            }
        }

        /// <summary>
        /// Returns the container only on the call that opens it. When a container is already open,
        /// the call returns null and leaves the state unchanged. An invalid device or a failed open
        /// sets MemoryUnitNotValid.
        /// </summary>
        public StorageContainer OpenStorageContainer()
        {
            if (MemoryUnitValid)
            {
                if (_storageContainer == null)
                {
                      try
                      {
                          _storageContainer = _storageDevice.OpenContainer(XnaGame.DataFileName);
                          return _storageContainer;
                      }
                      catch
                      {
                          _storageState = StorageState.MemoryUnitNotValid;
                      }
                }
            }
            else
                _storageState = StorageState.MemoryUnitNotValid;

            return null;
        }

        /// <summary>
        /// Dropping the old device and container forces a fresh selection and a new OpenContainer
        /// call.
        /// </summary>
        public void RequestMemoryUnit()
        {
            _storageState = StorageState.Requesting;
            _storageDevice = null;
            _storageContainer = null;
        }

        public void Update(TimeSpan dt, XnaGame game)
        {
            try
            {

                if (_storageState == StorageState.Requesting)
                {

                    ShowMemoryDialog();
                    // Returning here means waiting on the selector begins on the next Update at
                    // the earliest.
                    return;
                }

                if (_storageState == StorageState.WaitingOnResponse)
                {
                    if (IsDeviceSelectionComplete)
                    {
                        // This keeps us from iterating this part again
                        _storageState = StorageState.RequestEnded;

                        try
                        {
                            // This will complete the async call and allow
                            // us to now actually control the storage device
                            // that was selected by the user
                            _storageDevice = Guide.EndShowStorageDeviceSelector(AsyncResult);
                        }
                        catch (Exception)
                        {
                            // A failed selection leaves the device null, so MemoryUnitValid is
                            // false and OpenStorageContainer will set MemoryUnitNotValid.
                            _storageDevice = null;
                        }
                        
                        // Called whether or not a device was obtained; the receiver must check
                        // MemoryUnitValid.
                        XnaGame.GameContext.OnMemoryUnitSelected();
                    }

                }
            }
            catch (Exception ex)
            {
                // Any error in the update is written to the trace and otherwise ignored, leaving
                // the state as it was.
                Trace.WriteLine(ex.ToString());
            }
        }

        
      
    }
}
