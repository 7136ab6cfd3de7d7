/*
 * Decides whether project files may be created, opened or saved, and starts those operations as
 * tasks. The work runs in separate task objects that receive the repositories and settings
 * injected into the constructor. Each operation builds its task, starts it with ExecuteAsync and
 * returns it, so callers follow progress through the returned ITask. Before a load, a file is
 * checked by its extension and a fixed-size header. Online mode blocks create, load and plain
 * save. Online mode also turns on a scan of receiver channels for transmitter settings with no
 * data.
 */
using System;
using System.Linq;
using GalaSoft.MvvmLight;
using Sony.WirelessStudio.Fundamental;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Tasks;
using Sony.WirelessStudio.Models.Utilities;
using IO = System.IO;

namespace Sony.WirelessStudio.Models {
    public class ProjectManager : ObservableObject, IProjectManager {

        /// <summary>
        /// One logger for the declaring type, shared by all instances.
        /// </summary>
        private static readonly log4net.ILog Log = LogUtility.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Every dependency except statusViewerManager is null-checked, so statusViewerManager is
        /// stored as given and can be null when passed on to the tasks.
        /// </summary>
        public ProjectManager(IProjectRepository projectRepository, IEngine engine, IConfiguration configuration, IDeviceRepository deviceRepository, IStatusViewerManager statusViewerManager, IOmittedIPAddressRepository omittedIPAddressRepository, IReceiverChannelCatalog receiverChannelCatalog, IGpChDisplaySetting gpchDisplaySetting ) {
            if ( projectRepository == null ) {
                throw new ArgumentNullException( "projectRepository" );
            }

            if ( engine == null ) {
                throw new ArgumentNullException( "engine" );
            }
            
            if ( configuration == null ) {
                throw new ArgumentNullException( "configuration" );
            }

            if ( deviceRepository == null ) {
                throw new ArgumentNullException( "deviceRepository" );
            }

            if ( omittedIPAddressRepository == null ) {
                throw new ArgumentNullException( "omittedIPAddressRepository" );
            }
            
            if ( receiverChannelCatalog == null ) {
                throw new ArgumentNullException( "receiverChannelCatalog" );
            }

            if ( gpchDisplaySetting == null ) {
                throw new ArgumentNullException( "gpchDisplaySetting" );
            }            

            this.ProjectRepository = projectRepository;
            Engine = engine;
            this.Configuration = configuration;
            this.DeviceRepository = deviceRepository;
            this.StatusViewerManager = statusViewerManager;
            this.OmittedIPAddressRepository = omittedIPAddressRepository;
            this.ReceiverChannelCatalog = receiverChannelCatalog;
            this.GpChDisplaySetting = gpchDisplaySetting;
        }

        /// <summary>
        /// These get-only properties are set once in the constructor and passed unchanged into
        /// every task this class creates.
        /// </summary>
        private IProjectRepository ProjectRepository {
            get;
        }

        private IEngine Engine {
            get;
        }

        private IConfiguration Configuration {
            get;
        }

        private IDeviceRepository DeviceRepository {
            get;
        }

        private IStatusViewerManager StatusViewerManager {
            get;
        }

        private IOmittedIPAddressRepository OmittedIPAddressRepository {
            get;
        }

        private IReceiverChannelCatalog ReceiverChannelCatalog {
            get;
        }

        private IGpChDisplaySetting GpChDisplaySetting {
            get;
        }

        #region IProjectManager
        /// <summary>
        /// Gets a value indicating whether CreateNewProject() can be called.
        /// </summary>
        public bool CanCreateNewProject {
            get {
                // Locking on the instance serializes this check with the other members that also
                // lock on this.
                lock ( this ) {

                    // Online モード中は false.
                    if ( this.Configuration.OnlineMode ) {
                        return false;
                    }

                    return true;
                }
            }
        }
        
        /// <summary>
        /// Gets a value indicating whether LoadProjectFromFile() can be called.
        /// </summary>
        public bool CanLoadProjectFromFile {
            get {
                lock ( this ) {

                    // Online モード中は false.
                    if ( this.Configuration.OnlineMode ) {
                        return false;
                    }                    
  
                    return true;
                }
            }
        }


        /// <summary>
        /// Gets a value indicating whether SaveProject() can be called.
        /// </summary>
        public bool CanSaveProject {
            get {
                lock ( this ) {

                    // Online モード中は false.
                    if ( this.Configuration.OnlineMode ) {
                        return false;
                    }

                    // Plain save needs both offline mode and a current project.
                    if ( this.ProjectRepository.CurrentProject == null ) {
                        return false;
                    }

                    return true;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether SaveProjectToFile() can be called.
        /// </summary>
        public bool CanSaveProjectToFile {
            get {
                lock ( this ) {
                    // Unlike CanSaveProject, online mode is not checked, so save-to-file is
                    // allowed online as long as a current project exists.
                    if ( this.ProjectRepository.CurrentProject == null ) {
                        return false;
                    }

                    return true;
                }
            }
        }

        /// <summary>
        /// True only in online mode, when some DWR device has a channel whose metadata is not
        /// synced and whose PowerSave is not Active.
        /// </summary>
        public bool TransmitterSettingThatIsNoDataExists {
            get {
                lock ( this ) {

                    //プロジェクトオフライン時は検査の必要なし
                    if ( !this.Configuration.OnlineMode ) { 
                        return false;
                    }

                    //DynaGateが所属するオンラインdeviceを全て検索する
                    var accessPoints = this.DeviceRepository.FindDevices( x => x.Type == DeviceType.DWR );

                    // The foreach casts each found device to IReceiver, so a device of type
                    // DWR that does not implement IReceiver throws InvalidCastException
                    // here.
                    foreach ( IReceiver accessPoint in accessPoints ) {

                        //そのAccessPointに属する受信器群を操作する
                        for ( int j = 0, NumOfChannels = accessPoint.NumberOfChannels; j < NumOfChannels; j++ ) {

                            //dynagateチャンネルを取得する
                            IReceiverChannel receiverChannel = accessPoint.ChannelAt( j );
                            // Channels whose metadata is synced never count, whatever their
                            // PowerSave state.
                            if ( receiverChannel.Status.Metadata.MetaSync ) {
                                continue;
                            }
                            // Any unsynced channel with PowerSave not Active makes the whole check
                            // true at once; channels of later access points are then not examined.
                            if ( ( receiverChannel.Status.Metadata.PowerSave != PowerSave.Active )
                                || ( receiverChannel.Status.Metadata.MetaSync ) ) {
                                return true;
                            }
                        }
                    }
                    // Reached when there are no DWR devices, or when every channel is either
                    // synced or in PowerSave Active.
                    return false;
                }
            }
        }

        /// <summary>
        /// Creates a new project asychronously.
        /// </summary>
        /// <returns></returns>
        public ITask<ITaskResult> CreateNewProject() {
            // The lock covers only building and starting the task, not its completion, so several
            // tasks can be running at once.
            lock ( this ) {

                var task = new CreateNewProjectTask( this.ProjectRepository, this.DeviceRepository, this.StatusViewerManager, this.OmittedIPAddressRepository, this.ReceiverChannelCatalog, this.GpChDisplaySetting );
                task.ExecuteAsync();
                return task;
            }
        }

        /// <summary>
        /// Loads the project from the file asynchronously.
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public ITask<ITaskResult> LoadProjectFromFile( string filePath ) {
            lock ( this ) {

                // The blueprint provider and registrar are resolved from ServiceLocator on each
                // call instead of being injected, so they must be registered before a load starts.
                var task = new LoadProjectTask(
                    this.ProjectRepository,
                    filePath,
                    Engine,
                    ServiceLocator.GetInstance<IDeviceBlueprintProvider>(),
                    ServiceLocator.GetInstance<IDeviceRegistrar>(),
                    this.DeviceRepository,
                    this.StatusViewerManager,
                    this.OmittedIPAddressRepository,
                    this.ReceiverChannelCatalog,
                    this.GpChDisplaySetting );
                task.ExecuteAsync();
                return task;
            }
        }


        /// <summary>
        /// Saves the current project asychronously.
        /// </summary>
        /// <returns></returns>
        public ITask<ITaskResult> SaveProject() {
            // The current-project check runs before the lock is taken and throws instead of
            // returning a failed task.
            if ( this.ProjectRepository.CurrentProject == null ) {
                throw new InvalidOperationException( "The current project is null" );
            }

            lock ( this ) {
                // Delegates to the private overload, which saves to the project's associated file
                // path.
                return SaveProject( this.ProjectRepository.CurrentProject as IProject );
            }
        }

        /// <summary>
        /// Saves the current project on the specified file path asychronously.
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public ITask<ITaskResult> SaveProjectToFile( string filePath ) {
            // The path is checked first, so a null path with no current project gives
            // ArgumentNullException, not InvalidOperationException.
            if ( filePath == null ) {
                throw new ArgumentNullException( "filePath" );
            }

            if ( this.ProjectRepository.CurrentProject == null ) {
                throw new InvalidOperationException( "The current project is null" );
            }

            lock ( this ) {
                return SaveProjectToFile( this.ProjectRepository.CurrentProject as IProject, filePath );
            }
        }

        /// <summary>
        /// If it returns false, errors has an array of individual verification failure.
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="errors"></param>
        /// <returns></returns>
        public bool CheckFileCanBeLoaded( string filePath, out IError[] errors ) {
            // On failure errors is a one-element array; on success it is null.
            errors = null;
            // The checks run in a fixed order: extension, header length, version 1.00 signature,
            // then the DWL2/DWL3 signature. The first failure decides the single error code. For
            // example, a file named show.DWL3 passes the extension check, but if it holds only 40
            // bytes the header read fails and OpenError is returned.
            if ( !FileExtensionIsValid( filePath ) ) {
                Log.ErrorFormat( "InvalidFileExtension {0}" , filePath );
                errors = new[]{ CreateError( LoadProjectError.Code.InvalidFileExtension ) };
                return false;
            }

            // A missing or locked file makes this constructor throw; the exception leaves the
            // method instead of being turned into an error entry.
            using ( var fs = new System.IO.FileStream( filePath, System.IO.FileMode.Open, System.IO.FileAccess.Read ) ) {
                byte[] buffer = new byte[ HeaderSize ];

                // Only one Read is made. A file shorter than HeaderSize bytes, or a read that
                // returns fewer bytes, counts as an open error.
                if ( fs.Read( buffer , 0 , HeaderSize ) != HeaderSize ) {
                    Log.ErrorFormat( "OpenError (Invalid header size) {0}" , filePath );
                    errors = new[]{ CreateError( LoadProjectError.Code.OpenError ) };
                    return false;
                }

                // Files from version 1.00 are reported as OpenError rather than InvalidFileFormat.
                if ( FileFormatIsForVer100( buffer ) ) {
                    Log.ErrorFormat( "OpenError (For Ver.1.00) {0}" , filePath );
                    errors = new[]{ CreateError( LoadProjectError.Code.OpenError ) };
                    return false;
                }

                if ( !FileIsDWL(buffer) ){
                    Log.ErrorFormat( "InvalidFileFormat {0}", filePath );
                    errors = new[]{ CreateError( LoadProjectError.Code.InvalidFileFormat ) };
                    return false;
                }
            }

            return true;
        }
        
        public bool CheckUnknownTransmitterTypeExists( string filePath )
        {
            // The unknown-transmitter scan runs only for files the engine reports as DWL2; any
            // other version returns false without scanning.
            if( (GalsaVo.DWLVersion)Engine.GetDWLVersionFromFile( filePath )== GalsaVo.DWLVersion.DWL2 ){
                // Only DWL2 files are scanned for unknown transmitter types; any other version
                // returns false without scanning.
                if( Engine.CheckUnknownTransmitterTypesExist( filePath )){
                    return true;
                }
            }
            return false;
        }
        #endregion IProjectManager

        #region Private methods

        private ITask<ITaskResult> SaveProject( IProject project ) {
            // Saves back to the file the project is associated with, through the same path as an
            // explicit save-to-file.
            return SaveProjectToFile( project, project.AssociatedFileInfo.FilePath );
        }


        private ITask<ITaskResult> SaveProjectToFile( IProject project, string filePath ) {
            // The task is started before it is returned, so the caller may find it already running
            // or finished.
            var task = new SaveProjectTask( project, filePath, Engine, this.StatusViewerManager, this.OmittedIPAddressRepository, this.ReceiverChannelCatalog, this.GpChDisplaySetting );
            task.ExecuteAsync();

            return task;
        }


        /// <summary>
        /// Any exception raised while taking the extension is treated as an invalid extension, so
        /// the caller reports InvalidFileExtension instead of a crash.
        /// </summary>
        private bool FileExtensionIsValid( string filePath ) {
            try {
                // GetExtension keeps the leading dot, so "a.dwl2" yields ".dwl2", which matches
                // the accepted list.
                return IsDwlFileExtension( IO.Path.GetExtension( filePath ) );
            }
            catch ( Exception ) {
                return false;
            }
        }


        /// <summary>
        /// Each header byte is compared with a character of the signature by numeric value, so the
        /// signature is matched as single-byte text at the very start of the buffer. A buffer
        /// shorter than the 15-character signature throws; the 64-byte header always covers it.
        /// </summary>
        private bool FileFormatIsForVer100( byte[] prefixBuffer ) {
            const string ver100IdString = "Wireless Studio";
            char[] ver100Id = ver100IdString.ToArray();
            int ver100IdLength = ver100Id.Length;
            if ( prefixBuffer.Length < ver100IdLength ) {
                throw new ArgumentException( "Invalid Buffer" );
            }

            for ( int i = 0; i < ver100IdLength ; ++i ) {
                if ( ver100Id[i] != prefixBuffer[i] ) {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// A file with a .dwl extension still has to start with DWL2 or DWL3 to pass.
        /// </summary>
        private bool FileIsDWL( byte[] prefixBuffer ){
            const string ver200IdString = "DWL2";
            const string ver300IdString = "DWL3";

            return StartsWithPrefix( prefixBuffer, ver200IdString ) || StartsWithPrefix( prefixBuffer, ver300IdString );
        }

        /// <summary>
        /// True when the four bytes at offsets 40 to 43 are all zero. The buffer must hold at least
        /// 44 bytes, or indexing throws.
        /// </summary>
        private bool FileFormatIsForVersionUnder400( byte[] fileHeader ) {
            int offset = 40;

            for ( int i = 0 ; i < 4 ; ++i ) {
                if ( fileHeader[offset + i] != 0 ) {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Compares bytes with characters by numeric value, so 'D' matches byte 0x44. A buffer
        /// shorter than the prefix throws ArgumentException instead of returning false.
        /// </summary>
        private static bool StartsWithPrefix( byte[] buffer, string prefix )
        {
            char[] token = prefix.ToArray();
            int tokenLength = token.Length;
            if ( buffer.Length < tokenLength ) {
                throw new ArgumentException( "Invalid Buffer" );
            }

            for ( int i = 0; i < tokenLength ; ++i ) {
                if ( token[i] != buffer[i] ) {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// The match ignores case using the invariant culture, so ".DWL2" is accepted. A null or
        /// empty extension matches no entry and returns false.
        /// </summary>
        private static bool IsDwlFileExtension( string extension ) {
            string[] acceptedDwlExtensions = { ".dwl", ".dwl2", ".dwl3" };

            if ( acceptedDwlExtensions.Any( x => string.Compare( extension, x, StringComparison.InvariantCultureIgnoreCase ) == 0 ) ) {
                return true;
            }

            return false;
        }
        #endregion Private methods
        
        #region Error methods

        /// <summary>
        /// The number of bytes read from the start of a file before loading. It is large enough for
        /// both signatures checked above and for offsets 40 to 43.
        /// </summary>
        private const int HeaderSize = 64;

        /// <summary>
        /// Wraps a load error code in the LoadProjectError domain, passing the code as its integer
        /// value. No caller here supplies additionalInfo.
        /// </summary>
        private static IError CreateError( LoadProjectError.Code errorCode, object additionalInfo = null ) {
            return ErrorUtility.CreateError( LoadProjectError.Domain, (int)errorCode, additionalInfo );
        }

        #endregion Error methods

    }
}
