// Stand-in for the shared Calnoren.DataBase.Model library: the managers' base, of which this
// layer calls no member.
using Microsoft.EntityFrameworkCore;

namespace Calnoren.DataBase.Model
{
    public abstract class ModelManager<TModel, TContext>
        where TModel : class
        where TContext : DbContext
    {
    }
}
