namespace Brinofen.BusinessObjects.Extensions
{
}

namespace Brinofen.Common.Data.Impl
{
}

namespace Brinofen.Common.Exceptions
{
}

namespace Brinofen.Common.Objects.Ordering
{
}

namespace Brinofen.Common.Extensions
{
}

namespace Mx.Common.Data
{
}
