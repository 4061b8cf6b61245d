// Project-wide usings: many files use the fake server's types and the GlobalDefine enums unqualified.
global using FakeServer;
global using GlobalDefine;
