using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Security;
namespace TELSABEX.WindowsMedia
{
    // Interface declaration ////////////////////////////////////////////////////////////

    enum WMT_ATTR_DATATYPE
    {
        /// <summary>
        /// These values must match the native numbering, because the type crosses interop as a
        /// plain integer.
        /// </summary>
        WMT_TYPE_DWORD = 0,
        WMT_TYPE_STRING = 1,
        WMT_TYPE_BINARY = 2,
        WMT_TYPE_BOOL = 3,
        /// <summary>
        /// 8-byte value. The Duration attribute is read as this type into a UInt64.
        /// </summary>
        WMT_TYPE_QWORD = 4,
        WMT_TYPE_WORD = 5,
        WMT_TYPE_GUID = 6
    }

    /// <summary>
    /// COM calls these methods by vtable slot, not by name. Inserting, removing or reordering
    /// methods would call the wrong native function, and the same holds for every interface in this
    /// file.
    /// </summary>
    [ComImport,
       Guid("E1CD3524-03D7-11d2-9EED-006097D2D7CF"),
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface INSSBuffer
    {
        // The maximum size of the buffer that you can obtain pointers to.
        int GetLength([Out] out UInt32 pdwLength);

        // Sets the size of the buffer that can be pointed to.
        // This value must be <= pdwMaxLength
        // If you set this to zero, you will get a null pointer back
        // when you call GetBuffer.
        int SetLength([In] UInt32 dwLength);

        /// <summary>
        /// GetMaxLength is the allocated capacity, while GetLength is the size of the data. Only
        /// the data size is used to count pixels.
        /// </summary>
        int GetMaxLength([Out] out UInt32 pdwLength);

        /// <summary>
        /// The pointer is valid only while the buffer object is alive. Copy the data out before
        /// releasing the object.
        /// </summary>
        int GetBuffer([Out] out IntPtr ppdwBuffer);

        int GetBufferAndLength([Out] out IntPtr ppdwBuffer, [Out] out IntPtr pdwLength);
    };


    //---------------------------------------------------------------------------
    ///<summary>Sets and retrieves attributes and markers in the header object of an ASF file. Inherits from IUnknown.</summary>
    //---------------------------------------------------------------------------

    [ComImport,
       InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
       Guid("96406BDA-2B2B-11d3-B36B-00C04F6108FF")]
    interface IWMHeaderInfo
    {

        /// <summary> Gets the number of header attributes for a specified stream or for the entire file. </summary>
        /// <param name="wStreamNum">Variable that receives the stream number.
        /// If the value is zero, the method returns the number of file-level attributes.
        /// If the value is not zero, this will return the number of attributes for the specified stream.</param>
        /// <param name="pcAttributes">Pointer to a variable that receives the number of attributes.</param>
        int GetAttributeCount
            ([In] UInt16 wStreamNum,
            [Out] out UInt16 pcAttributes);

        /// <summary> Gets an attribute of the header object by its zero-based index. </summary>
        /// <param name="wIndex"> Index value for the attribute. Attribute indices are zero-based.</param>
        /// <param name="pwStreamNum">Pointer to a value that receives the stream number.
        /// If the value returned in pStreamNum is zero, the attribute applies to the current file.</param>
        /// <param name="pwszName">Pointer to the buffer that receives the attribute name, as a null-terminated wide character string.
        /// If you set pszName to NULL, the method fails.
        /// To determine how large the buffer should be, set this parameter to NULL
        /// and check the value returned in the pcchNameLen parameter.</param>
        /// <param name="pcchNameLen">Pointer to a variable that specifies the size, in wide characters, of the buffer allocated for pszName.
        /// If the buffer is too small for the attribute name plus the terminating NULL character,
        /// pcchNameLen receives the required buffer size and the method returns E_NOT_SUFFICIENT_BUFFER.
        /// In this case pszName is undefined.
        /// To retrieve only the attribute data length, set pszName to NULL and check the value
        /// returned in pcchNameLen.
        /// The method returns E_NOT_SUFFICIENT_BUFFER and sets pcchNameLen to the required buffer size.</param>
        /// <param name="pType">Pointer to a value that receives the attribute data type.</param>
        /// <param name="pValue">Pointer to the buffer that receives the attribute data.
        /// If you set pValue to NULL, the method fails. To determine how large the buffer should be,
        /// set this parameter to NULL and check the value returned in the pdwDataLength parameter.</param>
        /// <param name="pcbLength">Pointer to a variable that specifies the size, in bytes, of the buffer allocated for pValue.
        /// If pValue is NULL to receive only the attribute's data length,
        /// the method ignores the value of this parameter.</param>
        int GetAttributeByIndex
           ([In] UInt16 wIndex,
            [In, Out] ref UInt16 pwStreamNum,
            [Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder pwszName,
            [In, Out] ref UInt16 pcchNameLen,
            IntPtr pType,
            IntPtr pValue,
            [Out] out UInt16 pcbLength);

        /// <summary> Gets an attribute of the header object by its name. </summary>
        int GetAttributeByName
            ([In] ref UInt16 pwStreamNum,
            [In, MarshalAs(UnmanagedType.LPWStr)] string pszName,
            [Out] out WMT_ATTR_DATATYPE pType,
            IntPtr pValue,
            ref UInt16 pcbLength);

        /// <summary> Sets a header attribute. </summary>
        int SetAttribute
            (UInt16 wStreamNum,
            [In, MarshalAs(UnmanagedType.LPWStr)] string pszName,
            [In] WMT_ATTR_DATATYPE Type,
            IntPtr pValue,
            UInt16 cbLength);

        /// <summary> Gets the number of markers in the header. </summary>
        int GetMarkerCount
            (out UInt16 pcMarkers);

        /// <summary> Gets information about a marker. </summary>
        int GetMarker
            (UInt16 wIndex,
            [Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder pwszMarkerName,
            [In, Out] ref UInt16 pcchMarkerNameLen,
            out Int64 pcnsMarkerTime);

        /// <summary> Adds or retrieves information from the header object that specifies the time eslapsed, in 100-nanosecond units,
        /// from the point of view of the destination. </summary>
        int AddMarker
            (string pwszMarkerName,
            long cnsMarkerTime);

        /// <summary> Removes a marker from the header. </summary>
        int RemoveMarker
            (UInt16 wIndex);

        /// <summary>Gets the number of scripts in the header. </summary>
        int GetScriptCount
            (out UInt16 pcScripts);

        /// <summary> Gets information about a script </summary>
        int GetScript
            ([In] UInt16 wIndex,
            [Out, MarshalAs(UnmanagedType.LPWStr)]
             StringBuilder pwszType,
            ref UInt16 pcchTypeLen,
            [Out, MarshalAs(UnmanagedType.LPWStr)]
             StringBuilder pwszCommand,
            ref UInt16 pcchCommandLen,
            out Int64 pcnsScriptTime);

        /// <summary> Adds a new script to the header </summary>
        int AddScript
            (string pwszType,
            string pwszCommand,
            long cnsScriptTime);

        /// <summary> Removes a script from the header. </summary>
        int RemoveScript
            (UInt16 wIndex);
    }

    //---------------------------------------------------------------------------
    ///<summary>Configures an output of the IWMSyncReader Interface</summary>
    //---------------------------------------------------------------------------
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("96406BD7-2B2B-11D3-B36B-00C04F6108FF")]
    interface IWMOutputMediaProps
    {
        /// <summary>
        /// Returns the major type GUID of the output, which can be compared against
        /// WMMEDIATYPE_Video.
        /// </summary>
        int GetType([Out] out Guid pguidType);

        /// <summary>
        /// Call this twice: first with IntPtr.Zero to learn the size in pcbType, then with a buffer
        /// of that size. The buffer holds a WM_MEDIA_TYPE followed by its format block, so it is
        /// larger than the struct alone.
        /// </summary>
        int GetMediaType(IntPtr pType, [In, Out] ref UInt32 pcbType );

        /// <summary>
        /// pType must point to a filled WM_MEDIA_TYPE, for example with subtype
        /// WMMEDIASUBTYPE_RGB32 to ask for 32-bit pixels. The change applies only once these props
        /// are passed to SetOutputProps.
        /// </summary>
        int SetMediaType([In] IntPtr pType);

        /// <summary>
        /// On entry, pcchName is the StringBuilder capacity in wide characters, and on return it is
        /// the length needed. Because this returns void, a failing HRESULT is thrown as a
        /// COMException.
        /// </summary>
        void GetStreamGroupName([Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder pwszName, [In, Out] ref Int16 pcchName);

        void GetConnectionName([Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder pwszName,[In, Out] ref Int16 pcchName);
    }


    //---------------------------------------------------------------------------
    ///<summary>Controls the collection of streams of audio and video that define how Windows Media Services should multiplex the streams together. </summary>
    //---------------------------------------------------------------------------

    [ComImport,
     SuppressUnmanagedCodeSecurity,
     InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
     Guid("96406BDB-2B2B-11D3-B36B-00C04F6108FF")]
    interface IWMProfile
    {
        /// <summary>
        /// Keep this order matching the native IWMProfile, including methods that are never called,
        /// since every later slot depends on it.
        /// </summary>
        void GetVersion(IntPtr pdwVersion);

        void GetName([Out] StringBuilder pwszName, ref int pcchName);

        void SetName([In] String pwszName);

        void GetDescription([Out] StringBuilder pwszDescription, ref Int32 pcchDescription);

        void SetDescription([In] String pwszDescription);

        void GetStreamCount(out Int32 pcStreams);

        /// <summary>
        /// dwStreamIndex is zero-based and runs up to the count from GetStreamCount.
        /// </summary>
        int GetStream([In] Int32 dwStreamIndex, out IWMStreamConfig ppConfig);

        /// <summary>
        /// ASF stream numbers start at 1, unlike the zero-based index taken by GetStream.
        /// </summary>
        void GetStreamByNumber([In] Int16 wStreamNum, out IWMStreamConfig ppConfig);

        void RemoveStream([In] IWMStreamConfig pConfig);

        void RemoveStreamByNumber([In] Int16 wStreamNum);

        void AddStream([In] IWMStreamConfig pConfig);

        void ReconfigStream([In] IWMStreamConfig pConfig);

        /// <summary>
        /// LPStruct passes the Guid by reference, as the native REFGUID parameter expects.
        /// </summary>
        void CreateNewStream(
                              [MarshalAs(UnmanagedType.LPStruct), In] Guid guidStreamType,
                              out IWMStreamConfig ppConfig);

        void GetMutualExclusionCount(out Int32 pcME);

        /// <summary>
        /// The caller receives a raw interface pointer and owns one reference to it, which it must
        /// release.
        /// </summary>
        void GetMutualExclusion([In] Int32 dwMEIndex, out IntPtr ppME);

        void RemoveMutualExclusion([In] IntPtr pME);

        void AddMutualExclusion([In] IntPtr pME);

        void CreateNewMutualExclusion(out IntPtr ppME);
    }

    //---------------------------------------------------------------------------
    ///<summary>Configures the behavior of selected streams from an ASF file. </summary>
    //---------------------------------------------------------------------------

    [ComImport,
    SuppressUnmanagedCodeSecurity,
    Guid("96406BDC-2B2B-11D3-B36B-00C04F6108FF"),
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IWMStreamConfig
    {
        /// <summary>
        /// Compare the result against WMMEDIATYPE_Video to find the video stream.
        /// </summary>
        int GetStreamType(out Guid pguidStreamType);

        /// <summary>
        /// Read as UInt16 here but set as Int16. Both are 16 bits wide, so ASF stream numbers pass
        /// through unchanged.
        /// </summary>
        int GetStreamNumber(out UInt16 pwStreamNum);

        void SetStreamNumber([In] Int16 wStreamNum);

        void GetStreamName([Out] StringBuilder pwszStreamName, ref Int16 pcchStreamName);

        void SetStreamName([In] String pwszStreamName);

        void GetConnectionName([Out] StringBuilder pwszInputName, ref Int16 pcchInputName);

        void SetConnectionName([In] String pwszInputName);

        /// <summary>
        /// Bits per second.
        /// </summary>
        void GetBitrate(out Int32 pdwBitrate);

        void SetBitrate([In] Int32 pdwBitrate);

        /// <summary>
        /// Milliseconds of buffering.
        /// </summary>
        void GetBufferWindow(out UInt32 pmsBufferWindow);

        void SetBufferWindow([In] UInt32 msBufferWindow);
    }
    //---------------------------------------------------------------------------
    ///<summary>Used for opening, decompressing, and reading Windows Media Video files. </summary>
    //---------------------------------------------------------------------------

    [ComImport,
        InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
        Guid("9397F121-7705-4dc9-B049-98B698188414")]
    interface IWMSyncReader
    {
        /// <summary>Opens a media file for playback.</summary>
        Int32 Open([In, MarshalAs(UnmanagedType.LPWStr)] string pwszFilename);

        /// <summary>Closes all open files and releases resources not released by the Release method. </summary>
        void Close();

        /// <summary>Specifies a time or sample position range from which to read. </summary>
        int SetRange([In] Int64 cnsStartTime, [In] Int64 cnsDuration);

        /// <summary>Specifies a range to read, based on a starting sample number and a number of samples to be read. </summary>
        void SetRangeByFrame([In] Int16 wStreamNum, [In] Int64 qwFrameNumber, [In] Int64 cFramesToRead);

        /// <summary>Retrieves a sample from the stream. </summary>
        [PreserveSig]
        int GetNextSample([In] UInt16 wStreamNum,
                           out INSSBuffer ppSample,
                           out Int64 pcnsSampleTime,
                           out Int64 pcnsDuration,
                           out UInt32 pdwFlags,
                           out UInt32 pdwOutputNum,
                           out UInt16 pwStreamNum);


        /// <summary> Sets which streams the sync reader should read. </summary>
        void SetStreamsSelected([In] Int16 cStreamCount, [In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)]  UInt16[] pwStreamNumbers,
                                [In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] Int32[] pSelections);

        /// <summary>Retrieves the stream selection. </summary>
        Int32 GetStreamSelected([In] Int16 wStreamNum);

        /// <summary>Sets whether or not the sync reader should return samples for a stream.</summary>
        void SetReadStreamSamples([In] UInt16 wStreamNum, [In, MarshalAs(UnmanagedType.Bool)] Boolean fCompressed);

        /// <summary>Determines if the sync reader should return samples for a stream.</summary>
        UInt32 GetReadStreamSamples([In] Int16 wStreamNum);

        /// <summary>Gets the output setting for a specified attribute and output.</summary>
        void GetOutputSetting([In] Int32 dwOutputNum,
                              [In, MarshalAs(UnmanagedType.LPWStr)] string pszName,
                              out Int32 pType,
                              IntPtr pValue,
                              [In, Out] ref Int32 pcbLength);

        /// <summary>Sets the output setting for a specified attribute and output.</summary>
        void SetOutputSetting([In] UInt32 dwOutputNum,
                               [In, MarshalAs(UnmanagedType.LPWStr)] string pszName,
                               [In] Int32 Type, [In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 4)] byte[] pValue,
                               [In] UInt32 cbLength);

        /// <summary>Gets the number of outputs.</summary>
        Int32 GetOutputCount(out UInt32 pcOutputs);

        /// <summary>Gets the media properties of an output.</summary>
        Int32 GetOutputProps([In] UInt32 dwOutputNum, [MarshalAs(UnmanagedType.Interface)] out IWMOutputMediaProps ppOutput);

        /// <summary> Sets the media properties of an output.</summary>
        Int32 SetOutputProps([In] UInt32 dwOutputNum, [In, MarshalAs(UnmanagedType.Interface)] IWMOutputMediaProps pOutput);

        /// <summary> Gets the number of formats supported by an output.</summary>
        Int32 GetOutputFormatCount([In] Int32 dwOutputNum);

        /// <summary>Retrieves information about a specific decompression format supported by the <see cref="IWMSyncReader"/> for a given output. </summary>
        void GetOutputFormat([In] Int32 dwOutputNum, [In] Int32 dwFormatNum, [MarshalAs(UnmanagedType.Interface)] out IWMOutputMediaProps ppProps);

        /// <summary> Gets the number of the output for a specified stream.</summary>
        Int32 GetOutputNumberForStream([In] Int16 wStreamNum);

        /// <summary>Retrieves the stream number of a specified output.</summary>
        Int16 GetStreamNumberForOutput([In] Int32 dwOutputNum);

        /// <summary>Gets the maximum buffer size of any sample generated from a specified output.</summary>
        Int32 GetMaxOutputSampleSize([In] Int32 dwOutput);

        /// <summary>Gets the maximum buffer size needed to contain samples generated from a specified stream.</summary>
        Int32 GetMaxStreamSampleSize([In] Int16 wStream);

        /// <summary>Opens a file for playback using an IStream interface and also an optional user-specified data source. </summary>
        void OpenStream([In, MarshalAs(UnmanagedType.Interface)] System.Runtime.InteropServices.ComTypes.IStream pStream);
    }
}
