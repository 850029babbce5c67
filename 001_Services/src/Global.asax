<%@ Application Inherits="PelsaNex.BuscadorGlobal" Language="C#" %>
