/*
 * Declares a parameterless delegate type whose call yields an IJsonWrapper.
 */
namespace LitJson
{
    public delegate IJsonWrapper
    WrapperFactory();
}
