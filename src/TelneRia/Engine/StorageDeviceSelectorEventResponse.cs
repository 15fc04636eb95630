/*
 * Three possible responses for a storage device selector event: None, Prompt and Force.
 */
namespace TelneRia.Engine
{
    public enum StorageDeviceSelectorEventResponse
    {
        None,
        Prompt,
        Force,
    }
}
