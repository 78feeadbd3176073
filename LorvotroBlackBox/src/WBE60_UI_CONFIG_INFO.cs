/*
 * Declares the sequential layouts used to marshal a WBE60 config.dat. The file holds a device
 * header, five camera blocks, forty 4-byte settings fields and a padding array. The header is 64
 * bytes and each camera block 40 bytes, so the record totals 8188 bytes, or 8192 with the leading
 * 4-byte CRC. Every ByValArray field must hold exactly its SizeConst elements when marshalled, or
 * the marshaller rejects the struct. CRC32_DATA carries no layout attributes and is not part of
 * the record.
 */
using System;
using System.Runtime.InteropServices;

namespace Lorvotro.BlackBox
{
    /// <summary>
    /// config.dat layout of WBE60 (after its 4-byte CRC)
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct WBE60_DEV_INFO
    {
        /// <summary>
        /// 32 name bytes, three 4-byte version numbers and five padding words give 64 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] MODEL_NAME;
        public uint VERSION_MAJOR;
        public uint VERSION_MINOR1;
        public uint VERSION_MINOR2;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
        public uint[] PAD;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct WBE60_CAMERA_CONFIG
    {
        /// <summary>
        /// Seven 4-byte fields plus three padding words give 40 bytes per camera, or 200 bytes for
        /// the five in the array below.
        /// </summary>
        public uint nVideoResolution;
        public uint nVideoQuality;
        public uint nVideoFrameRate;
        public uint nCameraRotate;
        public int nBrightness;
        public int nContrast;
        public int nSharpness;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public uint[] PAD;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct WBE60_UI_CONFIG_INFO
    {
        public WBE60_DEV_INFO dev_info;
        /// <summary>
        /// Exactly five camera blocks must be present when marshalling.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
        public WBE60_CAMERA_CONFIG[] camera_config;

        public uint nStatus_Parking;
        public uint nStatus_Mic;
        public uint nStatus_Pip;
        public uint nStatus_Speaker_Onoff;
        public uint nStatus_Voltage;
        public uint nStatus_Lcdtime;
        public uint nStatus_Tvout;
        public uint nStatus_Speaker_Volume;
        public uint nStatus_Mic_Volume;
        public uint nStatus_UseOSD;
        public uint nStatus_UseLED;
        public uint nStatus_UseEventMode;
        public uint nStatus_FrontCameraQuility;
        public uint nStatus_BackCameraQuility;

        public uint nStatus_StoreTime;
        public uint nStatus_UseDualChannel;
        public uint nStatus_AutoParkingMode;
        public uint nStatus_MotionSensitive;
        public uint nStatus_ImpactSensitive_driving;
        public uint nStatus_ImpactSensitive_parking;
        public uint nStatus_IsDST;
        public int nTimeZone;

        public int nValue_Calibration_X;
        public int nValue_Calibration_Y;
        public uint nInfinityOverwrite;
        public uint nAutoEvtOverwrite;
        public uint nManualEvtOverwrite;
        public uint nAccelerStat;
        public uint nForceFormat;
        /// <summary>
        /// The three ratio fields are percentages that match UC_RangeSlider_A10.SetSliderValue,
        /// which takes the park and auto values.
        /// </summary>
        public uint nAutoEventRatio;
        public uint nManualEventRatio;
        public uint nParkEventRatio;

        public uint nCutoff;
        public uint nLcdBrightness;
        public uint nTvOut;
        public uint nScreenSaver;
        public uint nTempProtect;

        public uint nPmEvtDetec;
        public uint nContinousSec;
        public uint nUseAcc;

        /// <summary>
        /// 1941 padding words, or 7764 bytes, bring the record to 8188 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1941)]
        public uint[] PAD;
    }

    public struct CRC32_DATA
    {
        public uint CRC;
        /// <summary>
        /// A plain managed array with no marshalling attributes, so this struct is not laid out for
        /// binary reads.
        /// </summary>
        public uint[] CRC_32_Tbl;
    }
}
