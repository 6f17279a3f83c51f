/*
 * Types a remote config value can take, each with its value.
 */
namespace Enums
{
    public enum RemoteConfigValueType
    {
        String,     //0
        Double,     //1
        Bytes,     //2
        Long,      //3
        Boolean,  //4
    }
}
