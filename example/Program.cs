/*
 * Builds the filters info from the embedded data and prints each adjustment layer with its effects
 * and sublayers. It then adds three filter types to layer 1 of a new document through the layers
 * manager. Last, it prints the layer's filters, and the engine chain with each ID turned back into
 * its filter type.
 */
using System;
using System.Linq;
using Common.Core.DTO;
using Common.Core.Models.Filters;
using Common.Infrastructure.Enums;
using Luminar4.Core.DTO;
using Luminar4.Core.Filters;
using Luminar4.Core.Managers;
using Luminar4.Core.Providers;
using MiplWrapper;

// The embedded filters info, parsed as the application wires it.
var filtersInfo = new FiltersInfo(new FiltersInfoProvider(), new EffectsInfoParser(new FilterOrderParser(), new EffectParameterFactory()));

// OrderBy is a stable sort, so layers with equal Order keep the order the filters info gives them.
foreach (var layer in filtersInfo.AdjustmentLayers.OrderBy(x => x.Order))
{
    Console.WriteLine($"{layer.Identifier} \"{layer.Name}\" (order {layer.Order})");
    // Regular effects print first, then raw effects, all with the same indent; Concat throws
    // ArgumentNullException if either collection is null.
    foreach (EffectDTO effect in layer.Effects.Concat(layer.RawEffects))
    {
        Console.WriteLine($"  {effect.Name}: {effect.Value} (default {effect.Default}, {effect.MinValue}..{effect.MaxValue}, {effect.EffectType})");
    }

    // A null Sublayers becomes an empty collection of the same type, so the loop does nothing.
    foreach (var sublayer in layer.Sublayers ?? new())
    {
        Console.WriteLine($"  sublayer {sublayer.Identifier} (order {sublayer.Order})");
    }
}

// Filters added to a layer in any order come back in the default order.
var document = new ImageDocument(new Layer(1));
var layersManager = new LuminarLayersManager(null, null, filtersInfo, null, new FiltersGroupFactory<FiltersGroupDTO>(), null);
foreach (var filterType in new[] { FilterType.BlackAndWhite, FilterType.HDR, FilterType.Fog })
{
    layersManager.AddFilter(document, 1, filterType);
}

var filters = document.CurrentLayer.FiltersGroup.Filters;
Console.WriteLine("Layer filters: " + string.Join(", ", filters.Select(x => x.FilterType)));
// FilterChain holds filter IDs, and each is matched to its filter in the group; First throws
// InvalidOperationException if an ID has no filter there.
Console.WriteLine("Engine chain:  " + string.Join(", ", document.CurrentLayer.FilterChain.Select(id => filters.First(x => x.ID == id).FilterType)));
