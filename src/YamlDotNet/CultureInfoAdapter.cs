/*
 * Wraps a culture so it keeps the base culture's LCID but answers every format request from the
 * given IFormatProvider instead.
 */
using System;

namespace YamlDotNet
{
    internal sealed class CultureInfoAdapter : System.Globalization.CultureInfo
    {
        private readonly IFormatProvider _provider;

        public CultureInfoAdapter(System.Globalization.CultureInfo baseCulture, IFormatProvider provider) : base(baseCulture.LCID)
        {
            _provider = provider;
        }

        public override object GetFormat(Type formatType)
        {
            return _provider.GetFormat(formatType);
        }
    }
}
