// The namespace several files import (using BRIRERELProtocol); none of its types are used.
namespace BRIRERELProtocol
{
}
