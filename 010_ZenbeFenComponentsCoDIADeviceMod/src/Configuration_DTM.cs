/*
 * Holds the module's version string as one compile-time constant.
 */
using System;
    class Configuration_DTM
    {
        public const string Version = "1.0.3.31";
    }
