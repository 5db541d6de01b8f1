/*
 * Abstract base for REST-style resources, holding an owning IStringValidator and a RestArgument
 * set through accessor methods. GetAll, GetOne, Update and Remove each throw RestNotFoundException
 * unless overridden, so a subclass supports exactly the operations it overrides, and callers see
 * any other operation as not found.
 */
namespace Gardalor.Common
{
    public abstract class RestResource
    {
        private IStringValidator owner;

        [System.Runtime.CompilerServices.SpecialName]
        public IStringValidator GetOwner()
        {
            return this.owner;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void SetOwner(IStringValidator value)
        {
            this.owner = value;
        }

        private RestArgument argument;

        [System.Runtime.CompilerServices.SpecialName]
        public RestArgument GetArgument()
        {
            return this.argument;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void SetArgument(RestArgument value)
        {
            this.argument = value;
        }



        public virtual object GetAll()
        {
            // Unsupported operations report "not found" rather than a separate error, so routing
            // can treat a missing handler and a missing resource the same way.
            throw new Gardalor.Rest.Exceptions.RestNotFoundException();
        }

        public virtual object GetOne(string body)
        {
            throw new Gardalor.Rest.Exceptions.RestNotFoundException();
        }

        public virtual object Update(string body)
        {
            throw new Gardalor.Rest.Exceptions.RestNotFoundException();
        }

        public virtual void Remove()
        {
            throw new Gardalor.Rest.Exceptions.RestNotFoundException();
        }
    }
}
