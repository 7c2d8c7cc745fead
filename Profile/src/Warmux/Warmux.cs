namespace Warmux
{
}
