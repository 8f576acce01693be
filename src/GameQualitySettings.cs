/*
 * Reads hardware figures from SystemInfo and stores them as one formatted line in
 * gDefines.machineInfo. It then applies either the first or the last of the project's quality
 * levels; no level in between is ever chosen.
 */
using UnityEngine;

class GameQualitySettings
{
    public static void AutoChooseQualityLevel()
    {
        int shaderLevel = SystemInfo.graphicsShaderLevel;
        int fillRate = SystemInfo.graphicsPixelFillrate;
        int sysMemSize = SystemInfo.systemMemorySize;
        int memSize = SystemInfo.graphicsMemorySize;

        gDefines.machineInfo = string.Format("os:{0},cpu:{1},count:{2},mem:{3},gpu:{4},ver:{5},vram:{6},fr:{7},sl:{8}"
            , SystemInfo.operatingSystem, SystemInfo.processorType, SystemInfo.processorCount, sysMemSize, SystemInfo.graphicsDeviceName, SystemInfo.graphicsDeviceVersion, memSize, fillRate, shaderLevel);

        int lowQuality = 0;
        int highQuality = QualitySettings.names.Length - 1;
        int qualityLevel = lowQuality; 

        // Memory sizes are in megabytes. fillRate/1024 is integer division: 9216 gives 9 and
        // passes, while 9215 gives 8 and fails, as does any negative value. All three tests must
        // pass for the high level.
        if (sysMemSize > 4000 && memSize > 1000 && fillRate/1024 > 8)
        {
            qualityLevel = highQuality;
        }

        Debug.Log(string.Format("Game Quality Setting: {0}, shaderLevel={1}, fillrate={2}, vram={3}, sram={4}", qualityLevel, shaderLevel, fillRate, memSize, sysMemSize));

        QualitySettings.SetQualityLevel(qualityLevel);
    }
}
