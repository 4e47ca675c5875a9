using System;
using System.Collections.Generic;
using AutoMapper;

namespace ObneRia.Nop.Framework.AutoMapper
{
    /// <summary>
    /// The model maps that the plug-ins' registrars create, and the mapper built from them.
    /// </summary>
    public static class AutoMapperConfiguration
    {
        private static readonly HashSet<(Type Model, Type Entity)> Maps = new HashSet<(Type Model, Type Entity)>();
        private static IMapper _mapper;

        /// <summary>
        /// Maps the model to the entity and back.
        /// </summary>
        public static void CreateMvcModelMap<TModel, TEntity>()
        {
            lock (Maps)
            {
                Maps.Add((typeof(TModel), typeof(TEntity)));
                _mapper = null;
            }
        }

        public static TDestination MapTo<TSource, TDestination>(this TSource source)
        {
            lock (Maps)
            {
                _mapper ??= new MapperConfiguration(configuration =>
                {
                    foreach (var (model, entity) in Maps)
                    {
                        configuration.CreateMap(model, entity).ReverseMap();
                    }
                }).CreateMapper();

                return _mapper.Map<TSource, TDestination>(source);
            }
        }
    }
}
