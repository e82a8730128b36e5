// The files' `using LuaInterface;` lines name this namespace; none of them uses a type from it.
namespace LuaInterface
{
}
